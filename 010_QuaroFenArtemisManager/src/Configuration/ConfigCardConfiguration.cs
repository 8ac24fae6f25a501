/*
 * Keeps one reader setting, held as a raw string under a single OID, as a reader configuration
 * whose properties round-trip through JSON. Props comes from defaults or from a stored item's
 * JObject. Building the item list creates one cached configuration item on first use. The overload
 * that takes current values seeds it from the first value read from the reader. Once the item is
 * cached, later builds return that same item and ignore any new values.
 */
#nullable disable
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Configuration
{
  public class ConfigCardConfiguration : IReaderConfiguration
  {
    /// <summary>
    /// Created on the first build and never reset, so later changes to Props.Raw do not reach it.
    /// </summary>
    private IReaderConfigurationItem configCard;

    public string Id => "81c8cecf-a145-43ef-cc5d-2ecc19396cd8";

    public ConfigCardConfiguration.Properties Props { get; private set; }

    public List<string> RequiredAssemblies => null;

    public bool SkipReading => true;

    public ConfigCardConfiguration()
    {
      // This default applies only when no stored item info is given; IsEnabled is left false.
      this.Props = new ConfigCardConfiguration.Properties()
      {
        Raw = "00000000"
      };
    }

    public ConfigCardConfiguration(ConfigurationItemInfo itemInfo)
    {
      this.Props = itemInfo.Properties.ToObject<ConfigCardConfiguration.Properties>();
    }

    public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
    {
      if (this.configCard == null)
      {
        this.configCard = new GenericConfigurationItem("0301070129", this.Props.Raw, "");
      }
      return new List<IReaderConfigurationItem>()
      {
        this.configCard
      };
    }

    public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(
      ReaderInfo readerInfo,
      List<OidValue> currentOidValues,
      bool overwrite)
    {
      // Seeds only when nothing is cached yet and the reader returned at least one value.
      if (this.configCard == null && currentOidValues != null && currentOidValues.Count > 0)
      {
        // Writing back to Props means ToConfigurationTemplateItemInfo exports the value read from
        // the reader.
        this.Props.Raw = currentOidValues[0].Value;
        this.configCard = new GenericConfigurationItem("0301070129", this.Props.Raw, "");
      }
      return new List<IReaderConfigurationItem>()
      {
        this.configCard
      };
    }

    public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
    {
      throw new System.NotSupportedException();
    }

    public List<string> OIDsToRead(ReaderInfo readerInfo) => new List<string>()
    {
      "0301070129"
    };

    public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
    {
      return new ConfigurationItemInfo()
      {
        Id = this.Id,
        Description = ResX.AppResources.ConfigCard,
        Properties = JObject.FromObject(this.Props)
      };
    }

    /// <summary>
    /// With OptIn, only the members marked JsonProperty are serialized or read back.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Properties
    {
      [JsonProperty]
      public string Raw { get; set; }

      [JsonProperty]
      public bool IsEnabled { get; set; }
    }
  }
}
