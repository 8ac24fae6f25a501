/*
 * Writes the assembly entries of a configuration to an XML file. Save walks the items, keeps only
 * AssemblyConfigurationItem instances and builds one Assembly element per item in an in-memory
 * XmlDocument, under an ELBETOConfig root whose version attribute is 2. Each element carries a
 * name, version and key reference OID, an optional app domain, an optional dependency list and the
 * hive bytes as Base64. The one-argument Save reads the FileLocation property, so that property
 * has to be set first. The constructor registers .xml as the only supported extension.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Writers
{
    /// <summary>
    /// Config writer for Assembly Transfer OID.
    /// </summary>
    public class AssemblyXmlWriter : BaseConfigIo, IConfigWriter
    {
        /// <summary>
        /// Backs FileLocation; it is null until set and is read only by the one-argument Save.
        /// </summary>
        private string filePath;

        /// <summary>
        /// Config writer for Assembly Transfer OID.
        /// </summary>
        public AssemblyXmlWriter()
            : base()
        {
            /* Supported File Extensions */
            supportedExtensions.Add(".xml", "Xml");
        }

        /// <summary>
        /// Gets or sets the file location.
        /// </summary>
        /// <value>
        /// The file location.
        /// </value>
        public string FileLocation
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }

        /// <summary>
        /// Save configuration to XML configuration file.
        /// </summary>
        /// <param name="items">Configuration items to be saved to file.</param>
        public void Save(IEnumerable<ConfigurationItem> items)
        {
            // Delegates using FileLocation; if the property was never set, null goes to the path
            // check in the two-argument overload.
            Save(items, this.FileLocation);
        }

        /// <summary>
        /// Save configuration to XML configuration file.
        /// </summary>
        /// <param name="items">Configuration items to be saved to file.</param>
        /// <param name="filePath">Path to store the assembly configuration file.</param>
        public void Save(IEnumerable<ConfigurationItem> items, string filePath)
        {
            // The path goes through the Guard check first, before any XML is built.
            QuaroFen.Guard.NullOrEmptyString(filePath, "filePath");

            // The whole document is built in memory and written only at the end, so an exception
            // while reading an item leaves the target file as it was.
            XmlDocument document = new XmlDocument();
            XmlElement rootElement = document.CreateElement("ELBETOConfig");
            XmlAttribute versionAttribute = document.CreateAttribute("version");
            versionAttribute.Value = "2";
            rootElement.Attributes.Append(versionAttribute);

            foreach (ConfigurationItem item in items)
            {
                // Items of any other type are skipped without error, so a list with no assembly
                // items produces a root element with only its version attribute.
                AssemblyConfigurationItem assemblyConfigurationItem = item as AssemblyConfigurationItem;
                if (assemblyConfigurationItem != null)
                {
                    XmlElement assemblyNode = document.CreateElement("Assembly");

                    XmlAttribute assemblyName = document.CreateAttribute("Name");
                    assemblyName.Value = assemblyConfigurationItem.Assembly.AssemblyName;
                    assemblyNode.Attributes.Append(assemblyName);

                    XmlAttribute version = document.CreateAttribute("Version");
                    version.Value = assemblyConfigurationItem.Assembly.Version.ToString();
                    assemblyNode.Attributes.Append(version);

                    XmlAttribute keyReferenceOid = document.CreateAttribute("KeyReferenceOid");
                    keyReferenceOid.Value = assemblyConfigurationItem.Assembly.KeyReferenceOid;
                    assemblyNode.Attributes.Append(keyReferenceOid);

                    // AppDomainName is written only when it is non-empty; a null or empty name
                    // leaves the attribute out.
                    if (!String.IsNullOrEmpty(assemblyConfigurationItem.Assembly.AppDomainName))
                    {
                        XmlAttribute appDomain = document.CreateAttribute("AppDomainName");
                        appDomain.Value = assemblyConfigurationItem.Assembly.AppDomainName;
                        assemblyNode.Attributes.Append(appDomain);
                    }

                    // DependencyList is emitted only when there is at least one dependency, so an
                    // empty array adds no element.
                    if (assemblyConfigurationItem.Assembly.DependsOnList.Length > 0)
                    {
                        XmlElement dependencyListNode = document.CreateElement("DependencyList");
                        foreach (string dependencyString in assemblyConfigurationItem.Assembly.DependsOnList)
                        {
                            XmlElement dependsOn = document.CreateElement("DependsOn");
                            // Each dependency is a name and a version joined by a comma: "Foo,1.2"
                            // gives AssemblyName Foo and version 1.2. Only the first two parts are
                            // used, and an entry without a comma has no index 1, so reading it
                            // throws IndexOutOfRangeException.
                            string[] assemblyVersionPair = dependencyString.Split(',');
                            XmlAttribute dependencyAssemblyName = document.CreateAttribute("AssemblyName");
                            dependencyAssemblyName.Value = assemblyVersionPair[0];
                            dependsOn.Attributes.Append(dependencyAssemblyName);

                            // This attribute is named version in lower case, unlike the Version
                            // attribute on the Assembly element.
                            XmlAttribute dependencyVersion = document.CreateAttribute("version");
                            dependencyVersion.Value = assemblyVersionPair[1];
                            dependsOn.Attributes.Append(dependencyVersion);

                            dependencyListNode.AppendChild(dependsOn);
                        }

                        assemblyNode.AppendChild(dependencyListNode);
                    }

                    XmlElement hiveData = document.CreateElement("Hive");
                    // The binary hive is stored as Base64 text in the element body.
                    hiveData.InnerText = Convert.ToBase64String(assemblyConfigurationItem.Assembly.Hive);
                    assemblyNode.AppendChild(hiveData);

                    rootElement.AppendChild(assemblyNode);
                }
            }

            // The root is attached after all its children are added. XmlDocument.Save then writes
            // the file, replacing any existing file at that path.
            document.AppendChild(rootElement);
            document.Save(filePath);
        }
    }
}
