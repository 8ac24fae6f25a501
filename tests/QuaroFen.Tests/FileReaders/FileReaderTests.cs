/*
 * Runs the firmware, generic and symbol-file readers and the Nini-based settings loader against
 * files written into a fresh temporary directory. Each test writes bytes through Write, runs one
 * reader or loader on the path, and compares the records or property values it returns. The
 * settings tests share the Xml constant and the two settings classes. The NiniMapper registration
 * is process-wide, so MappedSettings may be mapped only once.
 */
using System;
using System.IO;
using QuaroFen.Exceptions;
using QuaroFen.FileReaders;
using QuaroFen.FileReaders.Nini;
using Xunit;

namespace QuaroFen.Tests.FileReaders
{
    public class FileReaderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own directory. The
        /// constructor creates it and Dispose removes it along with every file in it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "filereaders-" + Guid.NewGuid().ToString("N"));

        public FileReaderTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        private string Write(string name, byte[] data)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        [Fact]
        public void FirmwareReaderSplitsLengthPrefixedRecords()
        {
            // Each record is one byte, a two-byte big-endian length, then that many bytes. Length
            // 0x0002 takes AABB and length 0x0001 takes CC, and each record comes back as hex
            // including its three header bytes.
            var path = Write("fw.bin", new byte[] { 0x01, 0x00, 0x02, 0xAA, 0xBB, 0x02, 0x00, 0x01, 0xCC });

            var records = new FirmwareFileReader().Read(path);

            Assert.Equal(new[] { "010002AABB", "020001CC" }, records);
        }

        [Fact]
        public void GenericReaderCutsFixedChunksAndKeepsTheRest()
        {
            var path = Write("data.bin", new byte[] { 1, 2, 3, 4, 5 });

            // Five bytes cut into chunks of two give 0102 and 0304. The single leftover byte
            // becomes a short last record and is not dropped.
            var records = new GenericFileReader { RecordSize = 2 }.Read(path);

            Assert.Equal(new[] { "0102", "0304", "05" }, records);
        }

        [Fact]
        public void LlsReaderFindsASymbolByItsStartAddress()
        {
            var path = Write("target.lls", System.Text.Encoding.UTF8.GetBytes(
                "SYMBOL TABLE:\n00000100 g     F .text\t00000004 main\n00000104 g     O .data\t00000008 table\n"));
            var reader = new LlsFileReader();

            reader.Load(path);

            // 0x104 is the exact start address in the first column of the second symbol line, so
            // the lookup returns that line's last column.
            Assert.Equal("table", reader.FindSymbol(0x104u).Name);
        }

        [Fact]
        public void MissingFileIsRefused()
        {
            Assert.Throws<ArgumentException>(() => new GenericFileReader().Load(Path.Combine(dir, "absent.bin")));
        }

        public class ReaderSettings
        {
            /// <summary>
            /// Both section and key are named: the Reader section holds timeout as 250.
            /// </summary>
            [ConfigPath(Section = "Reader", Key = "timeout")]
            public int Timeout { get; set; }

            /// <summary>
            /// No key is given and the Reader section has no Beep entry, so DefaultValue supplies
            /// true.
            /// </summary>
            [ConfigPath(Section = "Reader", DefaultValue = true)]
            public bool Beep { get; set; }

            /// <summary>
            /// A bare attribute still resolves: Name is found in the Global section under the
            /// property's own name.
            /// </summary>
            [ConfigPath]
            public string Name { get; set; }
        }

        public class MappedSettings
        {
            public int Retries { get; set; }

            public string Port { get; set; }
        }

        private const string Xml =
            "<Nini><Section Name=\"Global\"><Key Name=\"Name\" Value=\"Front door\" /><Key Name=\"port\" Value=\"COM3\" /></Section>" +
            "<Section Name=\"Reader\"><Key Name=\"timeout\" Value=\"250\" /><Key Name=\"Retries\" Value=\"4\" /></Section></Nini>";

        [Fact]
        public void SettingsLoaderFillsAttributedPropertiesWithDefaultsForAbsentKeys()
        {
            var path = Write("settings.xml", System.Text.Encoding.UTF8.GetBytes(Xml));

            var settings = SettingsLoader.Load<ReaderSettings>(path);

            Assert.Equal(250, settings.Timeout);
            Assert.True(settings.Beep);
            Assert.Equal("Front door", settings.Name);
        }

        [Fact]
        public void SettingsLoaderUsesDefaultsForAnAbsentSection()
        {
            var path = Write("global.xml", System.Text.Encoding.UTF8.GetBytes(
                "<Nini><Section Name=\"Global\"><Key Name=\"Name\" Value=\"Front door\" /></Section></Nini>"));

            var settings = SettingsLoader.Load<ReaderSettings>(path);

            // Without a DefaultValue, a property whose section is missing keeps the int default of
            // 0.
            Assert.Equal(0, settings.Timeout);
            Assert.True(settings.Beep);
            Assert.Equal("Front door", settings.Name);
        }

        [Fact]
        public void SettingsLoaderFollowsARegisteredMapAndRefusesASecondOne()
        {
            var path = Write("mapped.xml", System.Text.Encoding.UTF8.GetBytes(Xml));
            // Retries is read from the Reader section under its own name. Port is read from key
            // port in the default section, where the Xml holds COM3.
            NiniMapper.CreateMap<MappedSettings>().ForMember("Retries", section: "Reader").ForMember("Port", "port");

            var settings = SettingsLoader.Load<MappedSettings>(path);

            Assert.Equal(4, settings.Retries);
            Assert.Equal("COM3", settings.Port);
            // CreateMap is static and remembers the type, so a second map for the same type throws
            // DuplicateRegistrationException.
            Assert.Throws<DuplicateRegistrationException>(() => NiniMapper.CreateMap<MappedSettings>());
        }
    }
}
