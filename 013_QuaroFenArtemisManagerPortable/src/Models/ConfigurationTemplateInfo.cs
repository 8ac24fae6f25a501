/*
 * Models a configuration template exchanged as JSON and derives two things from its items.
 * BuildConfigurationCategory ORs category flags into ConfigurationCategory by matching each item's
 * id. BuildReaderConfiguration creates one reader configuration object per recognized id. Both
 * walk ConfigItems in order and skip ids they do not match, so ConfigItems must be set before
 * either call; a null list throws. Id and ConfigurationCategory are not serialized, and equality
 * looks only at Id.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// /api/cmsconfigitems.getConfigItems
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ConfigurationTemplateInfo : IEquatable<ConfigurationTemplateInfo>
    {
        // Non serializable
        public string Id { get; set; }

        /// <summary>
        /// The constructor sets this to 1; deserialized JSON overwrites it with the stored value.
        /// </summary>
        [JsonProperty]
        public int Version { get; set; }

        [JsonProperty]
        public string Title { get; set; }

        [JsonProperty]
        public List<ConfigurationCategory> Categories { get; set; }

        [JsonProperty]
        public UserInfo CreatedBy { get; set; }

        [JsonProperty]
        public DateTime DateCreated { get; set; }

        // Json on its own
        [JsonProperty]
        public List<ConfigurationItemInfo> ConfigItems { get; set; }

        // Non serializable
        public ConfigurationCategoryType ConfigurationCategory { get; set; }

        public ConfigurationTemplateInfo()
        {
            Version = 1;
            // Starting from None means the flags reflect only what BuildConfigurationCategory adds
            // later.
            ConfigurationCategory = Portable.Models.ConfigurationCategoryType.None;
        }

        /// <summary>
        /// Builds a ConfigurationType based on its configuration items.
        /// Meaning that any valid levels or related configuration items,
        /// will force a whole supported configuration level.
        /// </summary>
        public void BuildConfigurationCategory()
        {
            // Flags are ORed into the current value without clearing it first. Repeated calls
            // therefore add nothing new, and flags set earlier remain. Example: one item with the
            // first AV id and one with the credentials id yield AudioVisual | Credentials.
            foreach (var item in ConfigItems)
            {
                switch (item.Id)
                {
                    // Stage 1 configuration items

                    // AV
                    case "d23e3d51-9ab5-4e41-87b3-a4eea83615fd":
                    // Three distinct ids all map to AudioVisual, so any one of them sets the same
                    // flag.
                    case "c3cae33e-cab9-4213-9dfb-c3d681010aaf":
                    case "0dd68fa8-57d3-4c33-a9c2-6f7c815bf210":
                        ConfigurationCategory |= ConfigurationCategoryType.AudioVisual;
                        break;
                    // Other
                    case "0c68b710-c625-4478-8147-b62b6c83cbcc":
                    // These two ids only set the Other flag; BuildReaderConfiguration creates no
                    // object for them.
                    case "5bf3a530-2533-4cbf-a7f3-3be7a7d9dc45":
                        ConfigurationCategory |= ConfigurationCategoryType.Other;
                        break;


                    // Stage 2 configuration items

                    // Credentials
                    case "f503e1c9-f72c-4ab4-b02b-40a4c41f6bee":
                        ConfigurationCategory |= ConfigurationCategoryType.Credentials;
                        break;

                    // This id sets the BLESettings flag.
                    case "d10f178c-bdd1-4f71-8ad0-a0daca83cde5":
                        ConfigurationCategory |= ConfigurationCategoryType.BLESettings;
                        break;

                    // AV
                    case "86f85823-c7c0-4f47-ae27-ebe091dce1dd":
                        // This is a second-stage id that also maps to AudioVisual.
                        ConfigurationCategory |= ConfigurationCategoryType.AudioVisual;
                        break;

                    // Communication
                    case "01392c42-4ad8-4023-97e5-74876c31de98":
                        // The communication-stage ids below each set a flag of their own.
                        ConfigurationCategory |= ConfigurationCategoryType.ControllerCommuication;
                        break;
                    case "91c8fecd-a326-43ef-bb5e-ab2a85a92605":
                        ConfigurationCategory |= ConfigurationCategoryType.CSN;
                        break;
                    case "98ae40fc-f33b-455c-9e00-647ad799f846":
                        ConfigurationCategory |= ConfigurationCategoryType.MetalTuning;
                        break;
                    case "8bb5d8cc-bdaf-41c9-abcd-cb84d0f177d6":
                        ConfigurationCategory |= ConfigurationCategoryType.IntelligentPowerManagement;
                        break;
                    case "0f193ce9-c7cd-41f0-8a2a-a0ee0ff54cd9":
                        ConfigurationCategory |= ConfigurationCategoryType.VelocityCheck;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a collection of ReaderConfigurations based on the ConfigurationItemInfo objects
        /// </summary>
        public List<IReaderConfiguration> BuildReaderConfiguration()
        {
            // Each matched item yields one configuration object, in ConfigItems order. A repeated
            // id yields repeated objects, and an empty ConfigItems yields an empty list.
            var list = new List<IReaderConfiguration>();

            foreach (var item in ConfigItems)
            {
                switch (item.Id)
                {
                    // AV
                    case "d23e3d51-9ab5-4e41-87b3-a4eea83615fd":
                        list.Add(new DefaultLedColorConfiguration(item));
                        break;
                    // Credentials
                    case "f503e1c9-f72c-4ab4-b02b-40a4c41f6bee":
                        list.Add(new ELBETOMobileAccessConfiguration(item));
                        break;

                    // Other
                    case "6e87e3b7-561b-4b78-9953-211363188c9f":
                        // These two ids produce configuration objects but set no category flag in
                        // BuildConfigurationCategory.
                        list.Add(new MediaOutputConfiguration(item));
                        break;
                    case "8f3262db-0336-4dbc-8243-2a8a61b44b2f":
                        list.Add(new OSDPConfiguration(item));
                        break;

                    // AV
                    case "c3cae33e-cab9-4213-9dfb-c3d681010aaf":
                        list.Add(new VisualEndReportConfiguration(item));
                        break;
                    case "0dd68fa8-57d3-4c33-a9c2-6f7c815bf210":
                        list.Add(new VisualMediaAcceptedConfiguration(item));
                        break;

                    // AV
                    case "86f85823-c7c0-4f47-ae27-ebe091dce1dd":
                        list.Add(new CredentialReadAVConfiguration(item));
                        break;

                    // BLE Settings
                    case "d10f178c-bdd1-4f71-8ad0-a0daca83cde5":
                        list.Add(new BLEOperationalSettingsConfiguration(item));
                        break;

                    // Communication
                    case "01392c42-4ad8-4023-97e5-74876c31de98":
                        list.Add(new HostProtocolConfiguration(item));
                        break;

                    case "91c8fecd-a326-43ef-bb5e-ab2a85a92605":
                        list.Add(new CSNOutputConfiguration(item));
                        break;

                    case "8bb5d8cc-bdaf-41c9-abcd-cb84d0f177d6":
                        list.Add(new IntelligentPowerManagementConfiguration(item));
                        break;

                    case "98ae40fc-f33b-455c-9e00-647ad799f846":
                        list.Add(new MetalTuningConfiguration(item));
                        break;

                    case "0f193ce9-c7cd-41f0-8a2a-a0ee0ff54cd9":
                        list.Add(new VelocityCheckingConfiguration(item));
                        break;
                }
            }

            return list;
        }

        /// <summary>
        /// Only Id is compared, so two templates whose Id is null count as equal regardless of
        /// content.
        /// </summary>
        public bool Equals(ConfigurationTemplateInfo other)
        {
            if (other == null)
            {
                return false;
            }
            return other.Id == Id;
        }
    }
}
