/*
 * Reads a Data document. Each setting under Data/SAMconfiguration becomes a plain, key or
 * key-reference configuration item, chosen by its type and KeyIdentifier attributes. Every
 * assembly under Data/Assemblies is then appended through XmlAssemblyReader.ReadFromNode. The
 * file-name Read only loads the document and hands it to the XmlDocument overload.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Readers
{
    using System.Collections.Generic;
    using System.Xml;
    using System.IO;

    public class XmlConfigReader
        : BaseConfigIo, IConfigReader
    {
        public XmlConfigReader()
        {
            // Both extensions are registered, but either file must still hold XML, since every
            // path goes through XmlDocument.Load.
            supportedExtensions.Add(".xml", "Xml Assembly File");
            supportedExtensions.Add(".ini", "Configuration File");
        }

        public IEnumerable<ConfigurationItem> Read(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);

            return this.Read(doc);
        }

        public override bool IsSourceValid(string identifier)
        {
            XmlDocument doc = new XmlDocument();
            // Load errors reach the caller. A missing Data element throws inside the try and gives
            // false, and so does a missing SAMconfiguration.
            doc.Load(identifier);

            try
            {
                return doc["Data"]["SAMconfiguration"] != null;
            }
            catch { }

            return false;
        }

        public IEnumerable<ConfigurationItem> Read(XmlDocument xmlDoc)
        {
            XmlNode configurationNode = xmlDoc["Data"]["SAMconfiguration"];

            List<ConfigurationItem> retValue = new List<ConfigurationItem>();

            XmlNodeList configItems = configurationNode.SelectNodes("setting");

            foreach (XmlNode item in configItems)
            {
                string descr = item.Attributes["description"].Value;
                string paramId = item.Attributes["navParaId"].Value;
                string value = item.Attributes["value"].Value;
                // A setting without a type attribute is treated as "Generic" and handled by the
                // default case.
                string type = "Generic";

                if (item.Attributes["type"] != null)
                    type = item.Attributes["type"].Value;

                ConfigurationItem readItem = null;

                // Matching is case-sensitive, so "key" or "reference" fall to the default case. A
                // "Key" item ignores the value attribute. The default case keeps the value and
                // becomes a key item only when KeyIdentifier is present; e.g. description="d"
                // navParaId="12" value="3" gives a plain ConfigurationItem for parameter 12 with
                // value 3.
                switch (type)
                {
                    case "Key":
                        if (item.Attributes["KeyIdentifier"] != null)
                        {
                            readItem = new KeyConfigurationItem(
                                paramId,
                                (KeyIdentifier)Util.GetEnumFromDescription(
                                    item.Attributes["KeyIdentifier"].Value,
                                    typeof(KeyIdentifier)));
                        }
                        else
                        {
                            readItem = new KeyConfigurationItem(paramId);
                        }
                        break;

                    case "Reference":
                        readItem = new KeyReferenceConfigurationItem(
                            paramId,
                            value);
                        break;

                    default:
                        if (item.Attributes["KeyIdentifier"] != null)
                        {
                            readItem = new KeyConfigurationItem(
                                paramId,
                                value,
                                (KeyIdentifier)Util.GetEnumFromDescription(
                                    item.Attributes["KeyIdentifier"].Value,
                                    typeof(KeyIdentifier)));
                        }
                        else
                        {
                            readItem = new ConfigurationItem(paramId, value);
                        }

                        break;
                }

                readItem.Description = descr;
                retValue.Add(readItem);
            }

            // Assemblies are added after all settings, so every setting item comes before every
            // assembly item in the result.
            XmlNodeList assemblyNodes = xmlDoc.SelectNodes("/Data/Assemblies/assembly");

            foreach (XmlElement assemblyNode in assemblyNodes)
            {
                retValue.Add(XmlAssemblyReader.ReadFromNode(assemblyNode));
            }

            return retValue;
        }
    }
}
