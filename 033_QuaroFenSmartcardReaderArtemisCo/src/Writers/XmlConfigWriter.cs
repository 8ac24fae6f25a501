using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Writers
{
    /// <summary>
    /// Writer to save configuration file data to disk.
    /// </summary>
    public class XmlConfigWriter : BaseConfigIo, IConfigWriter
    {
        /// <summary>
        /// Writer to save configuration file data to disk.
        /// </summary>
        public XmlConfigWriter()
            : base()
        {
            /* Supported File Extensions */
            supportedExtensions.Add(".xml", "Xml");
            // Files with the .dat extension are accepted too, but they are still written as XML.
            supportedExtensions.Add(".dat", "Data");
        }

        /// <summary>
        /// Saves the configuration items to the default configuration file.
        /// </summary>
        /// <param name="items">Configuration items to be saved to file.</param>
        public void Save(IEnumerable<ConfigurationItem> items)
        {
            // With no path given, the output goes to config.xml inside DATA_FOLDER.
            Save(items, Path.Combine(DATA_FOLDER, "config.xml"));
        }

        /// <summary>
        /// Save configuration to XML configuration file.
        /// </summary>
        /// <param name="items">Configuration items to be saved to file.</param>
        /// <param name="configFile">Path of the file.</param>
        public void Save(IEnumerable<ConfigurationItem> items, string configFile)
        {
            QuaroFen.Guard.NullOrEmptyString(configFile, "configFile");

            XmlWriterSettings settings = new XmlWriterSettings();
            // Each attribute goes on its own indented line, which keeps the long Configuration
            // elements readable and diff-friendly.
            settings.NewLineOnAttributes = true;
            settings.Indent = true;

            // All values are checked before the file is opened, so an invalid value leaves any
            // existing file untouched; the using block flushes and closes the file.
            items = new List<ConfigurationItem>(items);
            foreach (ConfigurationItem item in items)
            {
                if (!String.IsNullOrEmpty(item.Value) && !QuaroFen.Util.IsValidHexString(item.Value) && item.Value != "X500NAME")
                {
                    throw new ArgumentException(String.Format("[{0}] is not a valid hex format, please correct before saving for OID [{1}].", item.Value, item.Oid));
                }
            }

            using (XmlWriter writer = XmlWriter.Create(configFile, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("ELBETOConfig");
                writer.WriteStartElement("Config");

                writer.WriteStartAttribute("Version");
                writer.WriteString(Version);
                writer.WriteEndAttribute();

                foreach (ConfigurationItem item in items)
                {
                    // Items with a null or empty value are left out of the file entirely.
                    if (!String.IsNullOrEmpty(item.Value))
                    {
                        // Every value must be hex, except the literal marker "X500NAME", which is
                        // let through unchanged.
                        if (!QuaroFen.Util.IsValidHexString(item.Value) && item.Value != "X500NAME")
                        {
                            throw new ArgumentException(String.Format("[{0}] is not a valid hex format, please correct before saving for OID [{1}].", item.Value, item.Oid));
                        }

                        writer.WriteStartElement("Configuration");

                        writer.WriteStartAttribute("Id");
                        writer.WriteString(item.Oid);
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("Description");
                        writer.WriteString(item.Description);
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("Data");
                        writer.WriteString(item.Value);
                        writer.WriteEndAttribute();

                        // An item matching both key types would get two Type attributes, and
                        // XmlWriter rejects a duplicate attribute.
                        if (item as KeyConfigurationItem != null)
                        {
                            writer.WriteStartAttribute("Type");
                            writer.WriteString("KEY");
                            writer.WriteEndAttribute();
                        }

                        if (item as KeyReferenceConfigurationItem != null)
                        {
                            writer.WriteStartAttribute("Type");
                            writer.WriteString("KEYREF");
                            writer.WriteEndAttribute();
                        }

                        writer.WriteEndElement();
                    }
                }

                // The first call closes Config and the second closes ELBETOConfig; the order must
                // mirror the two start calls above.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
    }
}
