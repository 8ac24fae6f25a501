/*
 * Tests for CAP file loading and load-image building. Each test zips components in memory under
 * names built from the lookup-key texts, loads them with CapFile.Load, and calls LoadBinary. The
 * checks cover component order, the tag and length prefix, the header offset, both AIDs, the SHA-1
 * hash of the body, the version, and how Debug and Descriptor entries are handled. Most component
 * bodies are single marker bytes, so their positions in the image can be checked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Ionic.Zip;
using QuaroFen.Smartcard.GlobalPlatform;
using Xunit;

namespace QuaroFen.Tests.GlobalPlatform
{
    public class CapFileTests
    {
        // Component entries are found by the texts of their lookup keys, which are the keys' numbers.
        private const string Header = "-1750205947";
        private const string Directory = "-1750205944";
        private const string Import = "-1750205832";
        private const string AppletComponent = "-1750205841";
        private const string ConstantPool = "-1750205870";
        private const string Class = "-1750205885";
        private const string Method = "-1750205513";
        private const string StaticField = "-1750205510";
        private const string ReferenceLocation = "-1750205527";
        private const string Export = "-1750205541";
        private const string Descriptor = "-1750205554";
        private const string Debug = "-1750205447";

        /// <summary>
        /// The applet AID is the package AID followed by one more byte.
        /// </summary>
        private static readonly byte[] PackageAid = { 0xA0, 0x00, 0x00, 0x03, 0x82 };
        private static readonly byte[] AppletAid = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x01 };

        /// <summary>
        /// A fixed prefix, then the AID length and the AID. The tests read FileAid and Version back
        /// from this component.
        /// </summary>
        private static byte[] HeaderComponent(byte[] aid)
        {
            var header = new List<byte> { 0x01, 0x00, 0x10, 0xDE, 0xCA, 0xFF, 0xED, 0x01, 0x02, 0x04, 0x00, 0x01 };
            header.Add((byte)aid.Length);
            header.AddRange(aid);
            return header.ToArray();
        }

        private static byte[] AppletComponentBytes()
        {
            // A fixed prefix, then the applet AID's length and bytes, from which AppletAid is
            // read.
            var applet = new List<byte> { 0x03, 0x00, 0x0A, 0x01, (byte)AppletAid.Length };
            applet.AddRange(AppletAid);
            return applet.ToArray();
        }

        private static CapFile Read(Dictionary<string, byte[]> entries)
        {
            // The zip is saved into memory and rewound so that Load reads it from the start.
            var zipped = new MemoryStream();
            using (var zip = new ZipFile())
            {
                foreach (var entry in entries)
                    zip.AddEntry("com/example/javacard/" + entry.Key + ".cap", entry.Value);
                zip.Save(zipped);
            }
            zipped.Position = 0;
            return CapFile.Load(zipped);
        }

        /// <summary>
        /// Holds each component once, plus a "manifest" entry that is not a component. Only the
        /// Method body and the package AID vary between tests.
        /// </summary>
        private static Dictionary<string, byte[]> Components(byte[] method, byte[] packageAid)
        {
            return new Dictionary<string, byte[]>
            {
                // Zip order differs from image order on purpose.
                { Descriptor, new byte[] { 0xDE } },
                { ReferenceLocation, new byte[] { 0xAE } },
                { ConstantPool, new byte[] { 0xC0 } },
                { Export, new byte[] { 0xEE } },
                { StaticField, new byte[] { 0x5F } },
                { Method, method },
                { Class, new byte[] { 0xC1 } },
                { AppletComponent, AppletComponentBytes() },
                { Import, new byte[] { 0x1B } },
                { Directory, new byte[] { 0x0D } },
                { Header, HeaderComponent(packageAid) },
                { "manifest", new byte[] { 0x99 } },
            };
        }

        [Fact]
        public void LoadImageJoinsComponentsInLoadOrderBehindTagAndShortLength()
        {
            var cap = Read(Components(new byte[] { 0xE1 }, PackageAid));

            cap.LoadBinary(false);

            // The expected order is Header, Directory, Import, Applet, Class, Method, StaticField,
            // Export, ConstantPool, ReferenceLocation. Descriptor and manifest are left out when
            // LoadBinary gets false.
            var body = HeaderComponent(PackageAid)
                .Concat(new byte[] { 0x0D, 0x1B }).Concat(AppletComponentBytes())
                .Concat(new byte[] { 0xC1, 0xE1, 0x5F, 0xEE, 0xC0, 0xAE }).ToArray();
            // The body is 18 + 2 + 11 + 6 = 37 bytes, so the prefix is C4 81 25: one length byte
            // after 0x81. The header component therefore starts at offset 3.
            Assert.Equal(new byte[] { 0xC4, 0x81, (byte)body.Length }.Concat(body), cap.Binary);
            Assert.Equal(3, cap.HeaderOffSet);
            Assert.Equal(PackageAid, cap.FileAid);
            Assert.Equal(AppletAid, cap.AppletAid);
            // The hash covers only the body, without the tag and length prefix.
            Assert.Equal(SHA1.Create().ComputeHash(body), cap.HashBlock);
            Assert.Equal(2.01f, cap.Version);
        }

        [Fact]
        public void LongImageWithDebugGetsTwoByteLengthClearedDirectoryAndDescriptor()
        {
            // A 300-byte Method component pushes the body past 255 bytes, so the length needs two
            // bytes after 0x82.
            var entries = Components(Enumerable.Repeat((byte)0xE1, 300).ToArray(), PackageAid);
            var directory = Enumerable.Range(1, 27).Select(i => (byte)i).ToArray();
            // The directory bytes are 1 to 27, so each position can be told apart in the image.
            entries[Directory] = directory;
            entries[Debug] = new byte[] { 0xDB };

            var cap = Read(entries);
            cap.LoadBinary(true);

            int length = cap.Binary.Count - 4;
            Assert.Equal(new byte[] { 0xC4, 0x82, (byte)(length >> 8), (byte)length }, cap.Binary.Take(4));
            // With a two-byte length, the header starts one byte later than in the short image.
            Assert.Equal(4, cap.HeaderOffSet);
            int directoryStart = 4 + HeaderComponent(PackageAid).Length;
            // Directory bytes 24 to 26 were 25, 26, 27. Byte 24 keeps 25, and bytes 25 and 26 are
            // cleared to zero.
            Assert.Equal(new byte[] { 25, 0, 0 }, cap.Binary.Skip(directoryStart + 24).Take(3));
            // When LoadBinary gets true, the Descriptor component is appended last.
            Assert.Equal((byte)0xDE, cap.Binary.Last());
            // The Debug component's body never reaches the image.
            Assert.DoesNotContain((byte)0xDB, cap.Binary);
            Assert.Equal(PackageAid, cap.FileAid);
        }

        [Fact]
        public void DebugComponentNeedsAFullDirectory()
        {
            // The Debug component is paired with the default one-byte directory, which LoadBinary
            // refuses as InvalidCapFile.
            var entries = Components(new byte[] { 0xE1 }, PackageAid);
            entries[Debug] = new byte[] { 0xDB };

            var cap = Read(entries);

            var ex = Assert.Throws<GPException>(() => cap.LoadBinary(false));
            Assert.Equal(GPStatus.InvalidCapFile, ex.Status);
        }

        [Fact]
        public void PackageAidShorterThanFiveBytesIsRefused()
        {
            var cap = Read(Components(new byte[] { 0xE1 }, new byte[] { 0xA0, 0x00, 0x00, 0x03 }));
            // LoadBinary still succeeds with a four-byte package AID; the refusal comes only when
            // FileAid is read.
            cap.LoadBinary(false);

            var ex = Assert.Throws<GPException>(() => cap.FileAid);
            Assert.Equal(GPStatus.InvalidAID, ex.Status);
        }
    }
}
