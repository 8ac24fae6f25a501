using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Configuration.Chuid;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Configuration
{
	/// <summary>
	/// Class CHUIDConfiguration is responsible for creating the byte arrays for CHUID configuration on Artemis readers.
	/// Provides encoding and decoding of Byte Array of configuration parameters defined as ChuidConfigurationParameters 
	/// to string.
	/// Sets the OID for CHUIDConfiguration
	/// Sets the value of template file ID as single byte data
	/// Required Assembly extends to this configuration item
	/// Creates an IReaderConfigurationItem instance from the value and OID parameter and add to the list
	/// Uses ID of CHUIDConfiguration class	
	/// Rewrites the value of OID for CHUIDConfigurationItem
	/// Creates the BaseReaderConfigurationItem type instance with OID value of 0301070120 to make sure every time this OID used
	/// </summary>
	public class CHUIDConfiguration : IReaderConfiguration
	{		
		private IReaderConfigurationItem cfgItem;
		/// <summary>
		/// Must stay equal to ChuidConfigurationItem.DEFAULT_OID_VALUE, since reads use this one
		/// and writes use that one.
		/// </summary>
		private const string DEFAULT_OID_VALUE = "0301070120";

		/// Value of the Default Template File ID.
		public static readonly byte[] FIRST_FILE_ID = { 0x30, 0x00 };

		/// Value of second part of Default Template File ID.
		public static readonly byte[] SECOND_FILE_ID = { 0x00, 0x07 };

		// chuid default value string constant
		private const string DEFAULT_VALUE = "300000070420";

		/// <summary>
		/// This is raw configuration item output
		/// converting a string into a byte array		
		/// </summary>
		public String rawOutput { get; set; }


		// Identifier of class CHUIDConfiguration
		public string Id { get { return "14ec1c74-b3d7-4790-ab56-2ecc93916cd8"; } }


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
		/// This is the Jsonable properties of CHUIDConfiguration Class
		/// This enables to map in between other classes
		/// </summary>
		public Properties Props { get; set; }


		
		private ChuidConfigurationParameters chuidCfgParameters;

		/// <summary>
		/// This getter property is used to display the Output FIPS, Output Format and algorithms when
		/// we edit the existing CHUID Configuration that is applied on the reader.
		/// This property is used by Platform. 
		/// </summary>
		public ChuidConfigurationParameters ConfigurationParameters
		{
			get{ return chuidCfgParameters; }
		}

		/// <summary>
		/// Creates the configuration from the default value.
		/// </summary>
		public CHUIDConfiguration()
		{
			rawOutput = DEFAULT_VALUE;
			// The parameters are decoded from all six bytes, file ID included.
			chuidCfgParameters = new ChuidConfigurationParameters(rawOutput.HexStringToByteArray());
		}
			
		

		/// This constructor is used by the Editor Class to use as the base class
		/// <param Name="itemInfo">This argument contains JSON string </param>
		public CHUIDConfiguration(ConfigurationItemInfo itemInfo)
		{
			// Props is set only on this path; the parameterless constructor leaves it null.
			Props = itemInfo.Properties.ToObject<Properties>();
			// rawOutout is the stored name in saved templates; renaming it would stop existing
			// templates from loading.
			rawOutput = Props.rawOutout;
			chuidCfgParameters = new ChuidConfigurationParameters(rawOutput.HexStringToByteArray());
		}

		/// <summary>
		/// This method constructs the CHUID item configuration objects when to be applied
		/// into the readers. 
		/// </summary>
		/// <param Name="readerInfo"></param>
		/// <returns></returns>
		public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
		{
			if( cfgItem == null )
			{
				// The item value is built when the item is created, from the parameters current at
				// that moment.
				cfgItem = new ChuidConfigurationItem( this );
			}
			var cfgList = new List<IReaderConfigurationItem>();
			cfgList.Add(cfgItem);
			return cfgList;
		}

		/// <summary>
		/// This constructor to build configuartion items by using existing OIDs of readers
		/// </summary>
		/// <param Name="readerInfo"></param>
		/// <param Name="currentOidValues"></param>
		/// <param Name="overwrite"></param>
		/// <returns></returns>
		public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
		{
			var cfgList = new List<IReaderConfigurationItem>();
			if( cfgItem == null && currentOidValues != null && currentOidValues.Count > 0 ){
				// Creating the item replaces this configuration's parameters with those decoded
				// from the reader value.
				cfgItem = new ChuidConfigurationItem(this, currentOidValues[0].Value, overwrite);
			}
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
			oIDsToRead.Add(DEFAULT_OID_VALUE);

			return oIDsToRead;
		}

		/// <summary>
		/// This method converts CHUIDConfiguration type to a Properties Object to be stored within the Database 
		/// that will be further processed.
		/// </summary>
		/// <returns></returns>
		public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
		{
			var configurationItemInfo = new ConfigurationItemInfo()
			{
				Id = Id,
				Description = "CHUID Configuration"
			};

			// The file ID is always the fixed default here, regardless of what was decoded from
			// the reader.
			var props = new Properties()
			{
                rawOutout = FIRST_FILE_ID.ByteArrayToHexString() + SECOND_FILE_ID.ByteArrayToHexString() + chuidCfgParameters.FIPS_OUTPUT + chuidCfgParameters.FASCN_FORMAT
			};

			configurationItemInfo.Properties = JObject.FromObject(props);

			return configurationItemInfo;
		}

		/// <summary>
		/// This method overwrites the configuration.
		/// This method is called when we overwrite the existing configuration on the readers
		/// This overrides IReaderConfiguration interface.
		/// </summary>
		/// <param Name="readerInfo"></param>
		/// <returns></returns>
		public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// This class builds CHUIDConfiguration object from jsonModel class
		/// Properties of CHUIDConfiguration object are set with configuration value
		/// and encodes from class properties to configuration value.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class Properties
		{
			[JsonProperty]
			public string rawOutout
			{
				get;set;
			}
		}

		/// <summary>
		/// This class builds CHUIDConfiguration object from configuration.
		/// Additionally, the ChuidConfigurationItem class encodes the configuration parameters  
		/// to a configuration value which is of type 
		/// implements the abstraction of  CHUIDConfiguration from other classes.
		/// </summary>
		private class ChuidConfigurationItem : BaseReaderConfigurationItem
		{
							
			internal const string DEFAULT_OID_VALUE = "0301070120";

			internal CHUIDConfiguration configuration;
			internal ChuidConfigurationItem()
			{
				OID = DEFAULT_OID_VALUE;
			}

			internal ChuidConfigurationItem(CHUIDConfiguration configuration) : this() 
			{
				this.configuration = configuration;
				// Value must be set after configuration, because Build reads its parameters.
				Value = Build();
			}

			internal ChuidConfigurationItem(CHUIDConfiguration configuration, string value, bool overwrite) : this()
			{				
				this.configuration = configuration;
				byte[] cfg = value.HexStringToByteArray();
				// The parameters are replaced before Build runs, so a non-overwrite build
				// re-encodes the reader's own parameters with the default file ID.
				this.configuration.chuidCfgParameters = new ChuidConfigurationParameters(cfg);	
				if(overwrite){
					// With overwrite, the reader's value is kept exactly, including its file ID.
					Value = value;
				}
				else{
					Value = Build();
				}
			}

			/// <summary>
			/// Value is the combination of the FILE ID, Output FIPS, Output Format and algorithms.
			/// </summary>
			/// <returns></returns>
			private string Build()
			{
				// Four file ID bytes, then the FIPS output and format strings as
				// ChuidConfigurationParameters provides them.
				return FIRST_FILE_ID.ByteArrayToHexString() + SECOND_FILE_ID.ByteArrayToHexString() + configuration.chuidCfgParameters.FIPS_OUTPUT + configuration.chuidCfgParameters.FASCN_FORMAT;
			}

			protected override void Parse(string value) {
			}
		}
	}
}
