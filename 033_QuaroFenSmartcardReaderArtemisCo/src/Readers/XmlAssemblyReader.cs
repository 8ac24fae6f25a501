/*
 * Turns assembly XML elements into AssemblyConfigurationItem objects. It serves files whose root
 * is Assemblies and, through the public static ReadFromNode, other readers that embed assembly
 * elements. Read checks the path, loads the document and converts each /Assemblies/assembly
 * element in turn. IsSourceValid accepts a file only when the base check passes and the file has
 * at least one such element.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Readers
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.IO;
    using System.Globalization;
    using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;
    using QuaroFen.Smartcard.Reader.Artemis.Configuration;

    /// <summary>
    /// Used to read assemblies from dedicated assemblies config files. Just a set of assembly nodes
    /// </summary>
    public class XmlAssemblyReader
        : BaseConfigIo, IConfigReader
    {
        /// <summary>
        /// Initializes a new instance of XmlAssemblyReader
        /// </summary>
        public XmlAssemblyReader()
        {
            supportedExtensions.Add(".xml", "Xml Assembly File");
        }

        public static AssemblyConfigurationItem ReadFromNode(XmlElement assemblyNode)
        {
            Guard.NullArgument(assemblyNode, "assemblyNode");

            var assemblyInfo = new AssemblyInfo();

            assemblyInfo.Version = new Version(assemblyNode.Attributes["version"].Value);
            assemblyInfo.AssemblyName = assemblyNode.Attributes["name"].Value;
            assemblyInfo.HiveCode = assemblyNode.Attributes["OID"].Value;

            if (assemblyNode.Attributes["CRC"] != null)
            {
                // The CRC is plain hexadecimal with no 0x prefix, e.g. "1A2B" parses to 6699.
                assemblyInfo.CheckSum = UInt32.Parse(assemblyNode.Attributes["CRC"].Value, NumberStyles.HexNumber);
            }

            if (assemblyNode.Attributes["key"] != null)
            {
                assemblyInfo.PublicKeyToken = assemblyNode.Attributes["key"].Value;
            }

            // An AppDomain attribute makes the assembly a library hosted in that domain; without
            // it the assembly is an application.
            if (assemblyNode.Attributes["AppDomain"] != null)
            {
                assemblyInfo.Type = AssemblyType.Library;
                assemblyInfo.AppDomainName = assemblyNode.Attributes["AppDomain"].Value;
            }
            else
            {
                assemblyInfo.Type = AssemblyType.Application;
            }

            assemblyInfo.KeyReferenceOid = assemblyNode.Attributes["SigningOID"].Value;

            var dependsOnList = new List<string>();

            XmlNodeList dependingAssemblies = assemblyNode.SelectNodes("./dependent");

            foreach (XmlNode dependingAssembly in dependingAssemblies)
            {
                dependsOnList.Add(string.Format(
                    "{0}, {1}", 
                    dependingAssembly.Attributes["name"].Value,
                    dependingAssembly.Attributes["version"].Value));
            }

            assemblyInfo.DependsOnList = dependsOnList.ToArray();

            // CIL and the optional DebugCIL hold Base64 text, and malformed text throws
            // FormatException.
            assemblyInfo.Hive = Convert.FromBase64String(assemblyNode["CIL"].InnerText);

            if (assemblyNode["DebugCIL"] != null)
                assemblyInfo.Win32DebugMetadata = Convert.FromBase64String(assemblyNode["DebugCIL"].InnerText);

            // The description uses the same "name, version" form as the dependency entries.
            return new AssemblyConfigurationItem()
                       {
                           Assembly = assemblyInfo,
                           Description = string.Format("{0}, {1}", assemblyInfo.AssemblyName, assemblyInfo.Version)
                       };
        }

        #region IConfigReader Members

        public IEnumerable<ConfigurationItem> Read(string filePath)
        {
            Guard.NullOrEmptyString(filePath, "filePath");
            // A missing file is rejected up front, so the caller gets FileNotFoundException naming
            // the path before any XML is parsed.
            Guard.Against<FileNotFoundException>(!File.Exists(filePath), "File not found: " + filePath);

            var retVal = new List<ConfigurationItem>();

            var xmlDoc = new XmlDocument();
            xmlDoc.Load(filePath);

            foreach (XmlElement assemblyNode in xmlDoc.SelectNodes("/Assemblies/assembly"))
            {
                retVal.Add(ReadFromNode(assemblyNode));
            }

            return retVal;
        }

        public override bool IsSourceValid(string identifier)
        {
            // The file is opened only after the base check passes. Malformed XML then throws
            // instead of returning false.
            bool retVal = base.IsSourceValid(identifier);

            if (retVal)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(identifier);

                retVal = xmlDoc.SelectNodes("/Assemblies/assembly").Count > 0;
            }

            return retVal; 
        }
            
        #endregion
    }
}
