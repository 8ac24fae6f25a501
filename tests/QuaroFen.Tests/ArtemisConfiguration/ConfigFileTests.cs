/*
 * Checks reading and writing of reader configuration XML files and the encoding of the data-model
 * table. The constructor creates a fresh temp folder for each test, Dispose deletes it with its
 * contents, and the Write helper puts test XML into it. The reader turns SAMconfiguration settings
 * into plain, key or key-reference items. The writer saves items under ELBETOConfig/Config and
 * must refuse values that are not hex without touching an existing file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;
using QuaroFen.Smartcard.Reader.Artemis.Configuration.Readers;
using QuaroFen.Smartcard.Reader.Artemis.Configuration.Writers;
using Xunit;

namespace QuaroFen.Tests.ArtemisConfiguration
{
    public class ConfigFileTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps apart the folders of tests running in parallel.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cfgtest_" + Guid.NewGuid().ToString("N"));

        public ConfigFileTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string Write(string name, string xml)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, xml);
            return path;
        }

        /// <summary>
        /// The five settings cover the reader's cases: a plain value, a Key with a key identifier,
        /// a Key without one, a Reference, and a value with a key identifier but no type.
        /// </summary>
        private const string SamConfiguration =
            "<Data><SAMconfiguration>" +
            "<setting description='beep' navParaId='0301070107' value='0a' />" +
            "<setting description='site key' navParaId='0301070901' value='' type='Key' KeyIdentifier='SO_SIGNING_KEY' />" +
            "<setting description='plain key' navParaId='0301070902' value='' type='Key' />" +
            "<setting description='key ref' navParaId='0301070903' value='0102' type='Reference' />" +
            "<setting description='clear key' navParaId='0301070904' value='00112233' KeyIdentifier='SO_LICENSE_KEY' />" +
            "</SAMconfiguration></Data>";

        [Fact]
        public void TheMediaKeysBuilderReportsAMissingCommConfigFile()
        {
            // The builder is created with no communication configuration file in place and must
            // report that as FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => new MediaKeysBuilder());
        }

        [Fact]
        public void TheReaderTurnsSettingsIntoTypedItems()
        {
            string path = Write("sam.xml", SamConfiguration);
            XmlConfigReader reader = new XmlConfigReader();

            List<ConfigurationItem> items = reader.Read(path).ToList();

            Assert.True(reader.IsSourceValid(path));
            Assert.Equal(5, items.Count);
            Assert.Equal(typeof(ConfigurationItem), items[0].GetType());
            // Values and descriptions are upper-cased on reading, so "0a" becomes "0A" and "beep"
            // becomes "BEEP".
            Assert.Equal("0A", items[0].Value);
            Assert.Equal("BEEP", items[0].Description);
            // A Key setting with an empty value keeps string.Empty and takes its identifier from
            // the KeyIdentifier attribute.
            KeyConfigurationItem siteKey = Assert.IsType<KeyConfigurationItem>(items[1]);
            Assert.Equal(KeyIdentifier.SO_SIGNING_KEY, siteKey.KeyIdentifier);
            Assert.Equal(string.Empty, siteKey.Value);
            Assert.IsType<KeyConfigurationItem>(items[2]);
            Assert.Equal("0102", Assert.IsType<KeyReferenceConfigurationItem>(items[3]).Value);
            // A KeyIdentifier attribute alone makes the item a key item, and its value stays as
            // given.
            KeyConfigurationItem clearKey = Assert.IsType<KeyConfigurationItem>(items[4]);
            Assert.Equal("00112233", clearKey.Value);
            Assert.Equal(KeyIdentifier.SO_LICENSE_KEY, clearKey.KeyIdentifier);
        }

        [Fact]
        public void AFileWithoutSamConfigurationIsNotASource()
        {
            Assert.False(new XmlConfigReader().IsSourceValid(Write("other.xml", "<Data><Other /></Data>")));
        }

        [Fact]
        public void TheWriterSavesValuedItemsWithTheirKeyType()
        {
            string path = Path.Combine(folder, "out.xml");
            List<ConfigurationItem> items = new List<ConfigurationItem>
            {
                new ConfigurationItem("0301070107", "0a", "beep"),
                new KeyConfigurationItem("0301070904", "00112233", KeyIdentifier.SO_LICENSE_KEY),
                new KeyReferenceConfigurationItem("0301070903", "0102"),
                new KeyConfigurationItem("0301070902"),
            };

            new XmlConfigWriter().Save(items, path);

            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            // Items are written as Configuration elements under /ELBETOConfig/Config, and the
            // Config element carries Version 4.1.
            Assert.Equal("4.1", doc.SelectSingleNode("/ELBETOConfig/Config/@Version").Value);
            XmlNodeList saved = doc.SelectNodes("/ELBETOConfig/Config/Configuration");
            // Four items go in but three come out, because the key item built with only an OID has
            // no value and is not written.
            Assert.Equal(3, saved.Count);
            Assert.Equal("0301070107", saved[0].Attributes["Id"].Value);
            Assert.Equal("0A", saved[0].Attributes["Data"].Value);
            // A plain item gets no Type attribute, while key and key-reference items get KEY and
            // KEYREF.
            Assert.Null(saved[0].Attributes["Type"]);
            Assert.Equal("KEY", saved[1].Attributes["Type"].Value);
            Assert.Equal("KEYREF", saved[2].Attributes["Type"].Value);
        }

        [Fact]
        public void TheWriterRefusesAValueThatIsNotHex()
        {
            List<ConfigurationItem> items = new List<ConfigurationItem> { new ConfigurationItem("0301070107", "0XZZ") };

            // "0XZZ" is not hex, so Save throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new XmlConfigWriter().Save(items, Path.Combine(folder, "bad.xml")));
        }

        [Fact]
        public void ARefusedSaveLeavesTheExistingFileAsItWas()
        {
            string path = Path.Combine(folder, "out.xml");
            // A first, valid save produces the file that the refused save must leave unchanged.
            new XmlConfigWriter().Save(new List<ConfigurationItem> { new ConfigurationItem("0301070107", "0a", "beep") }, path);
            string saved = File.ReadAllText(path);
            List<ConfigurationItem> items = new List<ConfigurationItem>
            {
                new ConfigurationItem("0301070107", "0b", "beep"),
                new ConfigurationItem("0301070108", "0XZZ"),
            };

            // The first item is valid and the second is not; the file text is unchanged
            // afterwards, so the writer must check every value before writing anything.
            Assert.Throws<ArgumentException>(() => new XmlConfigWriter().Save(items, path));
            Assert.Equal(saved, File.ReadAllText(path));
        }

        [Fact]
        public void ChangingOneDataModelTableLeavesTheDefaultsOfTheNextAlone()
        {
            // The encoding of a fresh table is the default that every later fresh table must still
            // produce.
            string defaults = new DataModelsAndProtocolsTable().EncodeString();
            DataModelsAndProtocolsTable table = new DataModelsAndProtocolsTable();

            // Adds a data model taken from the third protocol's list to the second protocol; if
            // the default lists were shared between instances, this would also change what a new
            // table encodes.
            table.AddDataModel(table.Table[1].Protocol, table.Table[2].DataModels[0]);

            Assert.NotEqual(defaults, table.EncodeString());
            Assert.Equal(defaults, new DataModelsAndProtocolsTable().EncodeString());
        }
    }
}
