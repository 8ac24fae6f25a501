/*
 * Loads per-hardware default reader settings from an XML file and filters them for one reader.
 * Load reads each setting element under Data and the element named by
 * HwReaderConstants.HwReaderDefaultSetting. It takes the CPU type from the setting's parent
 * element name and the board type from its grandparent's name, and caches everything in one list.
 * GetDefaultSettings then returns the cached items that match, so a successful Load must come
 * first.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Readers
{
    using System;
    using System.Collections.Generic;
    using QuaroFen.Smartcard.Reader.Artemis.Configuration;
    using System.Xml;
    using QuaroFen.Asn1.Messaging.Artemis;

    public class DefaultSettingsReader
    {
        public const string DefaultSettingsFile = "HwReaderDefaultSettings.xml";

        private List<DefaultSettingConfigurationItem> _settingsToApply;

        /// <summary>
        /// Any exception from Load is swallowed. When the file or its Data element is missing, the
        /// list stays null and GetDefaultSettings fails later.
        /// </summary>
        public DefaultSettingsReader()
        {
            try { Load(DefaultSettingsFile); }
            catch { }
        }

        /// <summary>
        /// Unlike the default constructor, load errors here reach the caller.
        /// </summary>
        public DefaultSettingsReader(string settingsFile)
        {
            this.Load(settingsFile);
        }

        public void Load(string settingsFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(settingsFile);

            XmlElement root = doc["Data"][HwReaderConstants.HwReaderDefaultSetting];
            XmlNodeList settingsNode = root.GetElementsByTagName("setting");

            this._settingsToApply = new List<DefaultSettingConfigurationItem>();
            foreach (XmlNode defaultSetting in settingsNode)
            {
                string parameterId = defaultSetting.Attributes["navParaId"].Value;
                // Every "0x" is removed, so a value of "0x1F" is stored as "1F".
                string samValue = defaultSetting.Attributes["value"].Value.Replace("0x", string.Empty);
                string coreValue = defaultSetting.Attributes["description"].Value;
                DefaultSettingConfigurationItem item = new DefaultSettingConfigurationItem(parameterId, samValue, coreValue);
                item.TargetType = defaultSetting.Attributes["type"].Value;

                // Element nesting carries the target. Both names are parsed ignoring case, and a
                // name with no matching enum member makes Enum.Parse throw ArgumentException,
                // which ends the load.
                string coreBoardTypeValue = defaultSetting.ParentNode.ParentNode.Name;
                item.TargetBoard = (CoreBoardType.EnumType)Enum.Parse(typeof(CoreBoardType.EnumType), coreBoardTypeValue, true);
                
                string cpuValue = defaultSetting.ParentNode.Name;
                item.TargetCpu = (CoreCPUType.EnumType)Enum.Parse(typeof(CoreCPUType.EnumType), cpuValue, true);

                this._settingsToApply.Add(item);
            }
        }

        /// <summary>
        /// Gets the Default Settings matching the specified type and model
        /// </summary>
        public List<ConfigurationItem> GetDefaultSettings(ArtemisReader reader)
        {
            // The reader's Description is used as the model compared with each setting's type.
            return GetDefaultSettings(reader.CoreBoardType, reader.CoreCpuType, reader.Description);
        }

        public List<ConfigurationItem> GetDefaultSettings(CoreBoardType.EnumType board, CoreCPUType.EnumType cpu, string readerModel)
        {
            // Guard.Against is given InvalidOperationException for the case where no list has been
            // loaded.
            Guard.Against<InvalidOperationException>(this._settingsToApply == null, "Settings not loaded..!");

            var retValue = new List<ConfigurationItem>();
            foreach (var item in this._settingsToApply)
            {
                // An item matches only when board and CPU are equal and its type equals the model
                // ignoring case or is "default". Specific and default items are both returned in
                // file order, with no merging of the same parameter.
                if (item.TargetBoard == board
                    && item.TargetCpu == cpu
                    && (item.TargetType.ToLower() == readerModel.ToLower() || item.TargetType.ToLower() == "default"))
                {
                    retValue.Add(item);
                }
            }

            return retValue;
        }
    }
}
