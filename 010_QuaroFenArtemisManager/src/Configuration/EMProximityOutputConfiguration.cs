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
	/// Class EMProximityOutputConfiguration is responsible for managing the configuration for EM Proximity data output format on Artemis readers.
	/// </summary>
	public class EMProximityOutputConfiguration : IReaderConfiguration
	{
		private IReaderConfigurationItem cfgItem;

		// Identifier of class EMProximityOutputConfiguration
		public string Id { get { return "4c1cee99-e02b-4d6a-84d1-244ca635f665"; } }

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
		/// This is the Jsonable properties of EMProximityOutputConfilguration Class
		/// This enables to map in between other classes
		/// </summary>
		public Properties Props { get; private set; }

		/// <summary>
		/// Creates the configuration from the default value.
		/// </summary>
		public EMProximityOutputConfiguration()
        {
			// Decodes parity 01 and format 02, so parity is enabled by default.
			Props = new Properties( DEFAULT_VALUE );
        }

		/// <summary>
		/// This constructor is used by the Editor Class to use as the base class
		/// </summary>
		/// <param Name="itemInfo"></param>

		public EMProximityOutputConfiguration(ConfigurationItemInfo itemInfo)
		{
			Props = itemInfo.Properties.ToObject<Properties>();
		}

		// limitation this methods combines the other since it looks at the RawValue
		public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
		{
			/// if we have already build bef do not do again
			if( cfgItem == null )
			{
				cfgItem = new GenericConfigurationItem(DEFAULT_OID, Props.Encode(), "");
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
		public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
		{
			if( cfgItem == null && currentOidValues != null && currentOidValues.Count > 0 ){
				Props = new Properties(currentOidValues[0].Value);
				// Unlike the SIO and proximity items, the read value is re-encoded, which rewrites
				// parity as 01 or 00.
				cfgItem = new GenericConfigurationItem(DEFAULT_OID, Props.Encode(), "");
			}

			var cfgList = new List<IReaderConfigurationItem>();
			if( cfgItem != null )
				cfgList.Add(cfgItem);
			return cfgList;
		}
		/// <summary>
		/// This returns the OID as string which want to read from readers
		/// </summary>
		/// <param Name="readerInfo"></param>
		/// <returns></returns>
		public List<String> OIDsToRead(ReaderInfo readerInfo)
		{
			var oIDsToRead = new List<string>();
			oIDsToRead.Add(DEFAULT_OID);

			return oIDsToRead;
		}

		/// <summary>
		/// This converts the EMProximityOutputConfiguration Clas to a ConfigurationItemInfo Class type to be stored within the Database 
		/// for further processes
		/// </summary>
		/// <returns></returns>
		public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
		{
			var configurationItemInfo = new ConfigurationItemInfo
			{
				Id = Id,
				Description = "EM Proximity Output Format",
				Properties = JObject.FromObject(Props)
			};

			return configurationItemInfo;
		}

		#region private consts and vars

		private const string DEFAULT_OID = "030107030101";
		/// <summary>
		/// First byte is the parity flag, second the output format: 2 + 2 hex characters.
		/// </summary>
		private const string DEFAULT_VALUE = "0102";
		#endregion


		/// <summary>
		/// This class encapsulates EMProximityOutputConfiguration object from configuration
		/// and decodes from json to class properties to list of bytes 
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class Properties
		{
			[JsonProperty]
			public String Format
			{
				get;
				set;
			}

			[JsonProperty]
			public bool IsParityEnabled
			{
				get;
				set;
			}
			[JsonProperty]
			public String Parity
			{
				get;
				set;
			}


			/// The constructor needs to get the configuration values from platform or existing item info
			public Properties(String configItemValue)
			{
				// Needs at least 4 hex characters; a shorter value throws
				// ArgumentOutOfRangeException.
				if (configItemValue != null) {
					this.Parity = configItemValue.Substring (0, 2);
					Format = configItemValue.Substring (2, 2);

					// Any parity byte other than 01, for example 02, is treated as disabled and
					// re-encoded as 00.
					IsParityEnabled = this.Parity == "01";
				}
			}

			/// <summary>
			/// Encode method to build configin from properties
			/// </summary>
			/// <returns></returns>
			public String Encode()
			{
				StringBuilder cfg = new StringBuilder();
				// Parity is written from IsParityEnabled, not from the Parity string, so editing
				// Parity alone has no effect.
				cfg.Append(IsParityEnabled ? "01" : "00");
				cfg.Append(Format);
				return cfg.ToString();
			}

		}
	}
}
