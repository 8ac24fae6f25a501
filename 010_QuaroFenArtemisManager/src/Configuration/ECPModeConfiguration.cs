using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Configuration
{
	/// <summary>
	/// Class ECPModeConfiguration is responsible for managing the configuration for the ECP (secure storage) mode on Artemis readers.
	/// </summary>
	public class ECPModeConfiguration : IReaderConfiguration
	{
		private IReaderConfigurationItem cfgItem;

		// Identifier of class ECPModeConfiguration
		public string Id { get { return "4922c80b-510d-41ff-9f2b-79d46ab2bc4a"; } }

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
		/// This is the Jsonable properties of ECPModeConfiguration Class
		/// This enables to map in between other classes
		/// </summary>
		public Properties Props { get; private set; }

		/// <summary>
		/// Creates the configuration from the default value.
		/// </summary>
		public ECPModeConfiguration()
		{
			Props = new Properties(DEFAULT_VALUE);
		}

		/// <summary>
		/// This constructor is used by the Editor Class to use as the base class
		/// </summary>
		/// <param Name="itemInfo"></param>

		public ECPModeConfiguration(ConfigurationItemInfo itemInfo)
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
			if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
			{
				Props = new Properties(currentOidValues[0].Value);
				// Encode returns Format unchanged, so the read value is sent back as is.
				cfgItem = new GenericConfigurationItem(DEFAULT_OID, Props.Encode(), "");
			}
			var cfgList = new List<IReaderConfigurationItem>();
			if (cfgItem != null)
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
		/// This converts the ECPModeConfiguration Class to a ConfigurationItemInfo Class type to be stored within the Database 
		/// for further processes
		/// </summary>
		/// <returns></returns>
		public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
		{
			var configurationItemInfo = new ConfigurationItemInfo
			{
				Id = Id,
				Description = ResX.AppResources.ECPModeConfiguration,
				Properties = JObject.FromObject(Props)
			};

			return configurationItemInfo;
		}

		#region private consts and vars

		private const string DEFAULT_OID = "030107017000";
		/// <summary>
		/// ECP_MODE_FORMAT.ASCII; the whole value is one byte holding the format.
		/// </summary>
		private const string DEFAULT_VALUE = "00";

		public static class ECP_MODE_FORMAT {
			public const string ASCII = "00";
			public const string BINARY = "01";
		}
		#endregion


		/// <summary>
		/// This class encapsulates ECPModeConfiguration object from configuration
		/// and decodes from json to class properties to list of bytes 
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class Properties
		{
			[JsonProperty]
			public string Format
			{
				get;
				set;
			}

			/// The constructor needs to get the configuration values from platform or existing item info
			public Properties(String configItemValue)
			{
				if (configItemValue != null)
				{
					// The entire value is taken as the format with no length check, so a
					// multi-byte value passes through unchanged.
					Format = configItemValue;
				}
			}

			/// <summary>
			/// Encode method to build configin from properties
			/// </summary>
			/// <returns></returns>
			public String Encode()
			{
				// Throws NullReferenceException when Format is null, for example after
				// construction from a null value.
				return Format.ToString();
			}
		}
	}
}
