using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Configuration
{
	/// <summary>
	/// Class DESFireSIOConfiguration is responsible for managing the configuration applied for SIO DESFire on Artemis 
	/// readers.
	/// It provides the make a control on configuration that fits DESFire  EV3 specification.
	/// </summary>
	public class DESFireSIOConfiguration : IReaderConfiguration
	{
		/// <summary>
		/// Holds the single item built for the reader; once set, later build calls return it
		/// unchanged even if Props has been edited since.
		/// </summary>
		private IReaderConfigurationItem cfgItem;

		// Identifier of class DESFireSIOConfiguration
		public string Id { get { return "066ad690-475d-11eb-b378-0242ac130002"; } }

		// Required Assembly extends to this configuration item
		public List<string> RequiredAssemblies
		{
			get { return null; }
		}

		// Artemis readers doesn't support the Input configuration item
		public bool SkipReading
		{
			get { return true; }
		}

		/// <summary>
		/// This is the Jsonable properties of DESFireSIOConfilguration Class
		/// This enables to map in between ohter classes
		/// </summary>
		public Properties Props { get; private set; }


        /// <summary>
        /// Creates the configuration from the default value, enabled.
        /// </summary>
        public DESFireSIOConfiguration()
        {
			// DEFAULT_VALUE is 64 characters, so it is parsed with the EV3 layout and
			// ConfigVersion becomes EV3.
			Props = new Properties( DEFAULT_VALUE );
            // RawValue still holds DEFAULT_VALUE here; the encoded value with the enabled flags is
            // produced only when the item is built.
            Props.IsEnabled = true;          
        }


		/// <summary>
		/// This is a simple boolean value to enable or disbale the configuration 
		/// </summary>
		/// <param Name="isDesFireEV3Enabled"></param>
		public DESFireSIOConfiguration( bool isDesFireEV3Enabled )
		{
			Props = new Properties( DEFAULT_VALUE );
			Props.IsEnabled = isDesFireEV3Enabled;
			// Encode rewrites both flag bytes and the EV3 AID, so RawValue reflects IsEnabled
			// rather than the flags inside DEFAULT_VALUE.
			Props.RawValue = Props.Encode();
		}


		/// <summary>
		/// Platform construcor to edit
		/// </summary>
		/// <param Name="value"></param>
		public DESFireSIOConfiguration( string value )
        {
			// A null value leaves every field unset, and Encode then concatenates empty segments
			// for all but the flags and the EV3 AID.
			Props = new Properties ( value );
        }

		/// <summary>
		/// This constructor is used by the Editor Class to use as the base class
		/// </summary>
		/// <param Name="itemInfo"></param>

		public DESFireSIOConfiguration(ConfigurationItemInfo itemInfo)
		{
			// Newtonsoft.Json calls the Properties(string) constructor, matching the RawValue
			// parameter by name, and then sets the remaining JSON properties over the parsed
			// values.
			Props = itemInfo.Properties.ToObject<Properties>();
		}

		public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
		{
			/// if we have already build bef do not do again
			if ( cfgItem == null )
			{
				// Encode also writes back the flag and AID properties on Props, so building
				// changes Props as a side effect.
				cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode(), "");
			}
			var cfgList = new List<IReaderConfigurationItem>();
			cfgList.Add(cfgItem);
			return cfgList;
		}

		/// <summary>
		/// This constructor to build configuartion items by using existing OID Values of readers
		/// </summary>
		/// <param Name="readerInfo"></param>
		/// <param Name="currentOidValues"></param>
		/// <param Name="overwrite"></param>
		/// <returns></returns>
		public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
		{
			// Only the first read value is used; with a null or empty list and no earlier build,
			// the list returned is empty.
			if( cfgItem == null && currentOidValues != null && currentOidValues.Count > 0 ){
				Props = new Properties(currentOidValues[0].Value);
				// The value read from the reader is sent back as it was read, not re-encoded, so
				// IsEnabled has no effect on this path.
				cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.RawValue, "");
			}
			var cfgList = new List<IReaderConfigurationItem>();
			if( cfgItem != null )
				cfgList.Add(cfgItem);
			return cfgList;
		}

		/// <summary>
		/// This method to build the Configration item list which overwrites the existing configuration item on readers
		/// </summary>
		/// <param Name="readerInfo"></param>
		/// <returns></returns>
		public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// This returns the OID as string which want to read from readers
		/// </summary>
		/// <param Name="readerInfo"></param>
		/// <returns></returns>
		public List<String> OIDsToRead(ReaderInfo readerInfo)
		{
			var oIDsToRead = new List<string>();
			oIDsToRead.Add(DEFAULT_OID_VALUE);

			return oIDsToRead;
		}

		/// <summary>
		/// This converts the DESFireSIOConfiguration Clas to a ConfigurationItemInfo Class type to be stored within the Database 
		/// for further processes
		/// </summary>
		/// <returns></returns>
		public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
		{
			var configurationItemInfo = new ConfigurationItemInfo
			{
				Id = Id,
				Description = ResX.AppResources.DESFireSIOConfiguration,
				Properties = JObject.FromObject(Props)
			};

			return configurationItemInfo;
		}

		/// <summary>
		/// This enum switches the version before parsing
		/// </summary>
		public enum ConfigVersionEnum
		{
			PreEV3, // Before DESFire EV3
			EV3 // Including DESFire EV3
		}

		#region private consts and vars

		// Default AID 244, 132, 227 (0xF484E3)
		private static byte[] desFireEv3Aid =  { 0xf4, 0x84, 0xe3 };
		#endregion

	    #region constant
	    /// <summary>
	    /// OID of the setting that is both read from and written to the reader.
	    /// </summary>
	    private const string DEFAULT_OID_VALUE = "0301070140";
		/// <summary>
		/// 64 hex characters, 32 bytes: the full EV3 layout parsed by the Properties constructor.
		/// </summary>
		private const string DEFAULT_VALUE = "53494FD3494FD27600008501000000000000000000000701040F020101F484E3";
		
		/// <summary>
		/// PICOPASS 4K EV0 DESFIRE UPGRADE FLAGS
		/// </summary>
		private const String DESFIRE_SESSION_FLAG_BYTE_ENABLE = "01";
		/// <summary>
		/// The same byte is written to both the secure-session flag and the EV3 application flag;
		/// they are never set apart.
		/// </summary>
		private const String DESFIRE_SESSION_FLAG_BYTE_DISABLE = "00";
		#endregion


		/// <summary>
		/// This class encapsulates DESFireSIOConfiguration object from configuration
		/// and decodes from json to class properties to list of bytes 
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class Properties
		{
			[JsonProperty]
			public bool IsEnabled { get; set; }
			[JsonProperty]
			public new String DESFire06Aid
			{
				get;
				set;
			}

			[JsonProperty]
			public new String DESFireEV1Aid
			{
				get;
				set;
			}
			[JsonProperty]
			public new String DESFireEV3Aid
			{
				get;
				set;
			}

			[JsonProperty]
			public new String ELBETOIsoAid
			{
				get;
				set;
			}

			[JsonProperty]
			public new String ELBETOIsoAidLength
			{
				get;
				set;
			}

			[JsonProperty]
			public new String DESFireSioReadKeyNumber
			{
				get;
				set;
			}


			[JsonProperty]
			public new String DESFireStaticKeyNumber
			{
				get;
				set;
			}


			[JsonProperty]
			public new String DESFireSioFileNumber
			{
				get;
				set;
			}


			[JsonProperty]
			public new String DESFireSioWriteKeyNumber
			{
				get;
				set;
			}

			[JsonProperty]
			public new String DESFireEV2SecureSessionFlag
			{
				get;
				set;
			}

			[JsonProperty]
			public new String DESFireEV3ApplicationFlag
			{
				get;
				set;
			}

			[JsonProperty]
			public new String RawValue
			{
				get;
				set;
			}

			/// By setting this flag we can switch to the settings depending on the Desfire Lib Version
			[JsonProperty]
			public ConfigVersionEnum ConfigVersion { get; set; }


			/// The constructor needs to get the configuration values from platform or existing item info
			public Properties(String configItemValue)
			{
                
				// Any length other than 64 is parsed with the older layout, which needs at least
				// 54 characters; a shorter string throws ArgumentOutOfRangeException.
				if ( configItemValue != null )
				{
					RawValue = configItemValue;

					//DESFire Upgrade EV3 takes place here
					/// <summary>
					/// If the length of the string is 64 then use the below text to parse it
					/// 
					/// this is firware update.
					///
					/// DESFire 06 AID
					/// DESFire EV1 AID
					/// ELBETO Iso Prov Rand Channel Rand
					/// ELBETO Iso Prov Iso File Length
					/// DESFire SIO Read Key Number
					/// DESFire Static File Key Number
					/// DESFire Static File Iso File Number
					/// SecureSIOWritekeyNumber
					/// DESFire EV2 Secure Session Flag
					/// DESFire EV3 Application Flag
					/// DESFire EV3 Application AID
					/// 
					/// 
					// PICOPASS 4K DESFIRE UPGRADE SCB INTEGRATION
					if ( configItemValue.Length == 64 )
					{
						// Offsets count hex characters, two per byte: 6+6+32+2+2+2+2+2 = 54, then
						// two flag bytes to 58 and a 3-byte AID to 64.
						DESFire06Aid = configItemValue.Substring(0, 6);                      // 3 bytes
						DESFireEV1Aid = configItemValue.Substring(6, 6);                     // 3 bytes
                        ELBETOIsoAid = configItemValue.Substring(12, 32);                       // 16 bytes
                        ELBETOIsoAidLength = configItemValue.Substring(44, 2);                  // 1 byte
						DESFireSioReadKeyNumber = configItemValue.Substring(46, 2);          // 1 byte
                        DESFireStaticKeyNumber = configItemValue.Substring(48, 2);           // 1 byte
						DESFireSioFileNumber = configItemValue.Substring(50, 2);             // 1 byte
						DESFireSioWriteKeyNumber = configItemValue.Substring(52, 2);         // 1 byte
						DESFireEV2SecureSessionFlag = configItemValue.Substring(54, 2);      // 1 byte
						DESFireEV3ApplicationFlag = configItemValue.Substring(56, 2);        // 1 byte
						DESFireEV3Aid = configItemValue.Substring(58, 6);                    // 3 bytes
						ConfigVersion = ConfigVersionEnum.EV3;
					}
					/// <summary>
					/// Otherwise use the below text to parse it
					/// 
					/// this is following firware
					/// DESFire 06 AID
					/// DESFire EV1 AID
					/// ELBETO Iso Prov Rand Channel Rand
					/// ELBETO Iso Prov Iso File Length
					/// DESFire SIO Read Key Number
					/// DESFire Static File Key Number
					/// DESFire Static File Iso File Number
					/// SecureSIOWritekeyNumber
					/// </summary>
					// PICOPASS 4K DESFIRE UPGRADE
					else
					{
						DESFire06Aid = configItemValue.Substring(0, 6);                      // 3 bytes, 6 nibbles
						DESFireEV1Aid = configItemValue.Substring(6, 6);                     // 3 bytes, 6 nibbles
						// The older layout has no flags or EV3 AID, but Encode always appends
						// them, so re-encoding an older value yields the 64-character layout.
						DESFireEV3Aid = "";
						ELBETOIsoAid = configItemValue.Substring(12, 32);                       // 16 bytes, 32 nibbles
						ELBETOIsoAidLength = configItemValue.Substring(44, 2);                  // 1 byte, 2 nibbles
						DESFireSioReadKeyNumber = configItemValue.Substring(46, 2);          // 1 byte, 2 nibbles
						DESFireStaticKeyNumber = configItemValue.Substring(48, 2);           // 1 byte, 2 nibbles
						DESFireSioFileNumber = configItemValue.Substring(50, 2);             // 1 byte, 2 nibbles
						DESFireSioWriteKeyNumber = configItemValue.Substring(52, 2);         // 1 byte, 2 nibbles
						DESFireEV2SecureSessionFlag = "";
						DESFireEV3ApplicationFlag = "";

						ConfigVersion = ConfigVersionEnum.PreEV3;        //Switching the flag to PreEV3 Version before parsing
					}
				}
			}




			/// <summary>
			/// Encode method to build configin from properties
			/// </summary>
			/// <returns></returns>
			public String Encode()
			{
				StringBuilder cfg = new StringBuilder();
				// The EV3 AID is always taken from the fixed desFireEv3Aid array, overwriting any
				// value parsed or loaded from JSON.
				DESFireEV3Aid = Util.ByteArrayToHexString(desFireEv3Aid);
				if( IsEnabled )
				{
					DESFireEV2SecureSessionFlag = DESFIRE_SESSION_FLAG_BYTE_ENABLE;
					DESFireEV3ApplicationFlag = DESFIRE_SESSION_FLAG_BYTE_ENABLE;
				}
				else
				{
					DESFireEV2SecureSessionFlag = DESFIRE_SESSION_FLAG_BYTE_DISABLE;
					DESFireEV3ApplicationFlag = DESFIRE_SESSION_FLAG_BYTE_DISABLE;
				}


				// Segment order must match the offsets in the constructor, or a decoded value will
				// not round-trip.
				cfg.Append(
					DESFire06Aid +
					DESFireEV1Aid +
					ELBETOIsoAid +
					ELBETOIsoAidLength +
					DESFireSioReadKeyNumber +
					DESFireStaticKeyNumber +
					DESFireSioFileNumber +
					DESFireSioWriteKeyNumber +
					DESFireEV2SecureSessionFlag +
					DESFireEV3ApplicationFlag +
					DESFireEV3Aid
				);

				return cfg.ToString();
			}

		}

	}
}
