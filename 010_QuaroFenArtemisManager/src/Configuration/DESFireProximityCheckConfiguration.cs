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
	/// Class DESFireProximityCheckConfiguration is responsible for managing the configuration for DESFire  Proximity Check on Artemis readers.
	/// </summary> 
	public class DESFireProximityCheckConfiguration : IReaderConfiguration
	{
		/// Configuration item definitions:	
		/// OID:	0x030107017C (OID is same for Artemis readers)
		/// Length: 0x04
		/// 	
		///  1 byte: flags
		///  2 bytes: Max Error distance in cm. 
		///			If sum of sent time differences is higher than the threshold the reader reports PCD as not being in proximity.
		///  1 byte: Number of proximity measurements to be done. 
		///			Increasing the number of rounds increases accuracy of the measurements.
		
		private IReaderConfigurationItem cfgItem;

		// Identifier of class DESFireProximityCheckConfiguration
		public string Id { get { return "d84a70a3-6747-48af-8f83-f8daf6dfff10"; } }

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
		/// This is the Jsonable properties of DESFireProximityCheckConfilguration Class
		/// This enables to map in between other classes
		/// </summary>
		public Properties Props { get; private set; }


		/// <summary>
		/// Creates the configuration from the default value, enabled.
		/// </summary>
		public DESFireProximityCheckConfiguration()
		{
			Props = new Properties( DEFAULT_VALUE );
			Props.IsEnabled = true;
		}


		/// <summary>
		/// This is a simple boolean value to enable or disbale the configuration 
		/// </summary>
		/// <param Name="isDESFireProximityCheckEnabled"></param>
		public DESFireProximityCheckConfiguration( bool isDESFireProximityCheckEnabled )
		{
			Props = new Properties( DEFAULT_VALUE );
			Props.IsEnabled = isDESFireProximityCheckEnabled;
			// Encode sets the status flag from IsEnabled, so RawValue becomes 01000001 when
			// enabled and 00000001 when disabled.
			Props.RawValue = Props.Encode();
		}


		/// <summary>
		/// Platform construcor to edit
		/// </summary>
		/// <param Name="value"></param>
		public DESFireProximityCheckConfiguration( string value )
		{
			// A null value leaves all fields unset; Encode then yields only the two-character
			// status flag.
			Props = new Properties ( value );
		}

		/// <summary>
		/// This constructor is used by the Editor Class to use as the base class
		/// </summary>
		/// <param Name="itemInfo"></param>
		public DESFireProximityCheckConfiguration(ConfigurationItemInfo itemInfo)
		{
			Props = itemInfo.Properties.ToObject<Properties>();
		}

		/// <summary>
		/// This method to build the Configration item list
		/// </summary>
		/// <param Name="readerInfo"></param>
		/// <returns></returns>
		// limitation this methods combines the other since it looks at the RawValue
		public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
		{
			/// if we have already build bef do not do again
			if( cfgItem == null )
			{
				cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode(), "");
			}
			var cfgList = new List<IReaderConfigurationItem>();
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
		/// This constructor to build configuartion items by using existing OID Values of readers
		/// </summary>
		/// <param Name="readerInfo"></param>
		/// <param Name="currentOidValues"></param>
		/// <param Name="overwrite"></param>
		/// <returns></returns>
		public List<IReaderConfigurationItem> BuildReaderConfigurationItemList( ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite )
		{
			if( cfgItem == null && currentOidValues != null && currentOidValues.Count > 0 )
			{
				// Only the first read value is used, and it is stored unchanged as the item value,
				// so IsEnabled is ignored on this path.
				Props = new Properties( currentOidValues[0].Value );
				cfgItem = new GenericConfigurationItem( DEFAULT_OID_VALUE, Props.RawValue, "" );
			}
			var cfgList = new List<IReaderConfigurationItem>();
			// With no earlier build and no read values, the list stays empty.
			if( cfgItem != null )
				cfgList.Add( cfgItem );
			return cfgList;
		}
		/// <summary>
		/// This returns the OID as string which want to read from readers
		/// </summary>
		/// <param Name="readerInfo"></param>
		/// <returns></returns>
		public List<string> OIDsToRead( ReaderInfo readerInfo )
		{
			var oIDsToRead = new List<string>();
			oIDsToRead.Add( DEFAULT_OID_VALUE );
			return oIDsToRead;
		}

		/// <summary>
		/// This converts the DESFireProximityCheckConfiguration Clas to a ConfigurationItemInfo Class type to be stored within the Database 
		/// for further processes
		/// </summary>
		/// <returns></returns>
		public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
		{
			var configurationItemInfo = new ConfigurationItemInfo
			{
				Id = "d84a70a3-6747-48af-8f83-f8daf6dfff10",
				Description = ResX.AppResources.DESFireProximityCheckConfiguration,
				Properties = JObject.FromObject(Props)
			};

			return configurationItemInfo;
		}

		#region constant

		private const string DEFAULT_OID_VALUE = "030107017C";
		/// <summary>
		/// Flag 01, error margin 0000, one measurement: 2 + 4 + 2 hex characters for the 4-byte
		/// item.
		/// </summary>
		private const string DEFAULT_VALUE = "01000001";

		/// <summary>
		/// PICOPASS 4K EV0 DESFIRE UPGRADE FLAGS
		/// </summary>
		private const String DESFIRE_STATUS_FLAG_BYTE_ENABLE = "01";
		private const String DESFIRE_STATUS_FLAG_BYTE_DISABLE = "00";
		#endregion


		/// <summary>
		/// This class encapsulates DESFireProximityCheckConfiguration object from configuration
		/// and decodes from json to class properties to list of bytes 
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class Properties
		{
			[JsonProperty]
			public bool IsEnabled { get; set; }

			[JsonProperty]
			public new String StatusFlag
			{
				get;
				set;
			}

			[JsonProperty]
			public new String ErrorMargin
			{
				get;
				set;
			}


			[JsonProperty]
			public new String NumberOfCheck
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


			/// The constructor needs to get the configuration values from platform or existing item info
			public Properties(String configItemValue)
			{

				// The value must be at least 8 hex characters, or Substring throws
				// ArgumentOutOfRangeException.
				if( configItemValue != null )
				{
					RawValue = configItemValue;

					//DESFire Proximity Check takes place here

					/// <summary>
					/// Status Flag 1 byte 2 nibbles
					/// Error Margin 2 bytes 4 nibbles
					/// Number of Check 1 bytes 2 nibbles
					/// </summary>
					StatusFlag = configItemValue.Substring( 0, 2 );                    // 2 nibbles
					// Two bytes kept as four hex characters in reader byte order; no numeric
					// conversion is done.
					ErrorMargin = configItemValue.Substring( 2, 4 );                      // 4 nibbles
					NumberOfCheck = configItemValue.Substring( 6, 2 );                     // 2 nibbles

				}

			}

			/// <summary>
			/// Encode method to build configin from properties
			/// </summary>
			/// <returns></returns>
			public String Encode()
			{
				StringBuilder cfg = new StringBuilder();

				// Only the status flag follows IsEnabled; error margin and measurement count are
				// sent exactly as stored.
				StatusFlag = this.IsEnabled ? DESFIRE_STATUS_FLAG_BYTE_ENABLE : DESFIRE_STATUS_FLAG_BYTE_DISABLE;
				cfg.Append(
					StatusFlag +
					ErrorMargin +
					NumberOfCheck
				);

				return cfg.ToString();
			}

		}

	}
}
