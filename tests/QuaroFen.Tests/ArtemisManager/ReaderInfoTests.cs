/*
 * Checks ReaderInfo: the SAM version and firmware ID taken from the resident SAM's raw bytes, the
 * decision whether to upgrade the SAM, and the orderable string cut from the product serial
 * number.
 */
using System;
using Plugin.CommunicationChannel.Abstractions;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.Asn1.Messaging.Artemis;
using Xunit;

namespace QuaroFen.Tests.ArtemisManager
{
    public class ReaderInfoTests
    {
        /// <summary>
        /// The last two version bytes are fixed and, as the first test shows, do not enter the
        /// Version.
        /// </summary>
        private static ReaderInfo ReaderWithSam(byte major, byte minor)
        {
            var info = new ReaderInfo();
            info.FirmwareInfo.Sam = new ResidentSAMVersionInfo(new SamVersionInfo
            {
                Version = new byte[] { major, minor, 0x00, 0x07 },
                FirmwareId = new byte[] { 0x84, 0x7C, 0xAE },
            });
            return info;
        }

        [Fact]
        public void SamVersionIsReadFromTheFirstTwoVersionBytes()
        {
            var sam = ReaderWithSam(10, 3).FirmwareInfo.Sam;

            Assert.Equal(new Version(10, 3), sam.Version);
            // The firmware ID bytes come out as uppercase hex without separators.
            Assert.Equal("847CAE", sam.FirmwareId);
        }

        /// <summary>
        /// With the reader at 10.3: the same version is upgraded only when identical versions are
        /// allowed, 10.4 is upgraded either way, and 10.2 is refused even when identical ones are
        /// allowed.
        /// </summary>
        [Theory]
        [InlineData(false, 10, 3, false)]
        [InlineData(true, 10, 3, true)]
        [InlineData(false, 10, 4, true)]
        [InlineData(true, 10, 2, false)]
        public void SamIsUpgradedOnlyToANewerOrAllowedIdenticalVersion(bool allowIdentical, int assetMajor, int assetMinor, bool expected)
        {
            var info = ReaderWithSam(10, 3);

            Assert.Equal(expected, info.ShouldPerformSAMUpgrade(allowIdentical, new Version(assetMajor, assetMinor), DeviceCommunicationType.NFC));
        }

        [Fact]
        public void SamIsUpgradedWhenItsVersionIsUnknown()
        {
            // A fresh ReaderInfo has no SAM version, and that alone gives an upgrade.
            Assert.True(new ReaderInfo().ShouldPerformSAMUpgrade(false, new Version(1, 0), DeviceCommunicationType.NFC));
        }

        [Fact]
        public void SamIsNotUpgradedOverBleThroughAnRf52ModuleAt2E()
        {
            var info = new ReaderInfo();
            info.HardwareInfo.BLEI2CAddress = ModuleI2CAddress.EnumType.Address_2E;
            info.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.NRF52;

            // Over BLE with this CPU type and address, even a far newer version with identical
            // versions allowed is refused.
            Assert.False(info.ShouldPerformSAMUpgrade(true, new Version(99, 0), DeviceCommunicationType.BLE));
        }

        /// <summary>
        /// One case keeps the first six characters of the serial, the other the last four.
        /// </summary>
        [Theory]
        [InlineData("12KABC123", "12KABC")]
        [InlineData("X1WO5678", "5678")]
        public void OrderableStringIsTakenFromTheProductSerialNumber(string serial, string expected)
        {
            var info = new ReaderInfo { ProductSerialNumberOidReaderValue = serial };

            Assert.Equal(expected, info.ProductOrderableString);
        }
    }
}
