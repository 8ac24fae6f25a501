/*
 * Maps a connected reader to a known firmware release by matching its reported version numbers
 * against a fixed, hard-coded release table. The table is built once in the static constructor and
 * held in a single static list that every caller shares. GetFirmwareReleaseInfo scans that list in
 * order and returns the first entry whose SAM or Core version matches the reader's, or the default
 * value when none does. Callers then read the matched entry's flags and minimum module versions to
 * decide whether upgrading or configuring is allowed.
 */
using System;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Models;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Extensions;
using QuaroFen;

namespace QuaroFen.ArtemisManager.Portable.Helpers
{
    /// <summary>
    /// Has no instance members, so all work goes through the static lookup and the table behind it.
    /// Creating an instance gains nothing, because every call reads the same shared release list.
    /// </summary>
    public class UpgradeManager
    {
        /// <summary>
        /// Holds one record per known firmware build, in lookup-priority order. readonly only stops
        /// the field from being reassigned; the list itself could still be changed. This code only
        /// reads it after the static constructor fills it. No code here adds or removes entries, so
        /// entries can't appear or disappear between lookups.
        /// </summary>
        readonly static List<FirmwareReleaseInfo> knownReleases;

        /// <summary>
        /// Runs once, before the first access to any static member, so GetFirmwareReleaseInfo
        /// always sees a fully built table. Each FirmwareId comes from Util.HexStringToByteArray at
        /// this point. If any of those calls throws, the type initializer fails, and every later
        /// use of UpgradeManager in the process raises TypeInitializationException instead of
        /// returning a result.
        /// </summary>
        static UpgradeManager()
        {
            // Entry order is the lookup priority, because Find returns the first match. The list
            // runs from the R9 builds, through the "Raptor Release" builds and the R8 builds, down
            // to the R7 builds last. Several entries share a version, such as three with SAM {2,
            // 57} and three with SAM {3, 9}. When matches are made by version, only the earliest
            // of a group of equal versions can ever be returned. A new entry must be placed with
            // that in mind.
            knownReleases = new List<FirmwareReleaseInfo>() {
                new FirmwareReleaseInfo {
                    ReleaseName = "R9.0.0.17",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 17 },
                        FirmwareId = Util.HexStringToByteArray("847CAEFDE227")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 17 },
                        FirmwareId = Util.HexStringToByteArray("847CAEFDE227")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R9.0.0.16",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 16 },
                        FirmwareId = Util.HexStringToByteArray("a73064114684")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 16 },
                        FirmwareId = Util.HexStringToByteArray("a73064114684")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R9.0.0.15",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 15 },
                        FirmwareId = Util.HexStringToByteArray("68B45F40A69B")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 15 },
                        FirmwareId = Util.HexStringToByteArray("68B45F40A69B")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R9.0.0.14",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 14 },
                        FirmwareId = Util.HexStringToByteArray("8AE0638CE24A")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 14 },
                        FirmwareId = Util.HexStringToByteArray("8AE0638CE24A")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R9.0.0.13",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 13 },
                        FirmwareId = Util.HexStringToByteArray("3A4C8D4121FC")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 13 },
                        FirmwareId = Util.HexStringToByteArray("3A4C8D4121FC")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R9.0.0.12",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 12 },
                        FirmwareId = Util.HexStringToByteArray("72BCB510E4A6")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 12 },
                        FirmwareId = Util.HexStringToByteArray("72BCB510E4A6")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R9.0.0.11",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 11 },
                        FirmwareId = Util.HexStringToByteArray("86A78F14F250")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 11 },
                        FirmwareId = Util.HexStringToByteArray("86A78F14F250")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R9.0.0.10",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 10 },
                        FirmwareId = Util.HexStringToByteArray("B368860A047E")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 10 },
                        FirmwareId = Util.HexStringToByteArray("B368860A047E")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "Raptor Release",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 10 },
                        FirmwareId = Util.HexStringToByteArray("2D19119765E9")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 10 },
                        FirmwareId = Util.HexStringToByteArray("2E3282B95F96")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "Raptor Release",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 9 },
                        FirmwareId = Util.HexStringToByteArray("2D19119765E9")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 9 },
                        FirmwareId = Util.HexStringToByteArray("A0E38B693619")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "Raptor Release",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 9 },
                        FirmwareId = Util.HexStringToByteArray("A0E38B693619")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 9 },
                        FirmwareId = Util.HexStringToByteArray("A0E38B693619")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "Raptor Release",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 9 },
                        FirmwareId = Util.HexStringToByteArray("2D19119765E9")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 9 },
                        FirmwareId = Util.HexStringToByteArray("2D19119765E9")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "Raptor Release",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 2, 57 },
                        FirmwareId = Util.HexStringToByteArray("D556410D6789")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 8 },
                        FirmwareId = Util.HexStringToByteArray("1721E2CFF05E")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "Raptor Release",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 2, 57 },
                        FirmwareId = Util.HexStringToByteArray("D556410D6789")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 8 },
                        FirmwareId = Util.HexStringToByteArray("1B46F998EAEF")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "Raptor Release",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 2, 57 },
                        FirmwareId = Util.HexStringToByteArray("D556410D6789")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 7 },
                        FirmwareId = Util.HexStringToByteArray("1B46F998EAEF")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "Raptor Release",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 5 },
                        FirmwareId = Util.HexStringToByteArray("F79F0ECFDF73")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 5 },
                        FirmwareId = Util.HexStringToByteArray("f7653c6db8d7")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "Raptor Release",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 3, 5 },
                        FirmwareId = Util.HexStringToByteArray("47C6FFC5187F")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 3, 5 },
                        FirmwareId = Util.HexStringToByteArray("F7653C6DB8D7")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.7.0.10",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 160 },
                        FirmwareId = Util.HexStringToByteArray("09fb5f55aee0")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 147 },
                        FirmwareId = Util.HexStringToByteArray("09fb5f55aee0")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_4_0_6,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true,
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.7.0.4.Rolled",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 156 },
                        FirmwareId = Util.HexStringToByteArray("f010843f05a2")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 142 },
                        FirmwareId = Util.HexStringToByteArray("f010843f05a2")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_4_0_6,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.7.0.4",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 155 },
                        FirmwareId = Util.HexStringToByteArray("f010843f05a2")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 141 },
                        FirmwareId = Util.HexStringToByteArray("f010843f05a2")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_4_0_6,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.6.0.4",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 139 },
                        FirmwareId = Util.HexStringToByteArray("3dbfc51970f2")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 125 },
                        FirmwareId = Util.HexStringToByteArray("3dbfc51970f2")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_4_0_6,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = true
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.5.0.9",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 134 },
                        FirmwareId = Util.HexStringToByteArray("bef3124ea567")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 119 },
                        FirmwareId = Util.HexStringToByteArray("bef3124ea567")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_5_0_9,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = false
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.4.2.1",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 124 },
                        FirmwareId = Util.HexStringToByteArray("c29fe60ed565")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 109 },
                        FirmwareId = Util.HexStringToByteArray("c29fe60ed565")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_4_2_1,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = false
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.4.2.0",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 123 },
                        FirmwareId = Util.HexStringToByteArray("1ab18420bf2b")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 108 },
                        FirmwareId = Util.HexStringToByteArray("1ab18420bf2b")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_4_2_0,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = false
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.4.1.0",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 122 },
                        FirmwareId = Util.HexStringToByteArray("cac2bd093e20")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 107 },
                        FirmwareId = Util.HexStringToByteArray("cac2bd093e20")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_4_1_0,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = false
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.4.0.6",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 121 },
                        FirmwareId = Util.HexStringToByteArray("dd12592e882d")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 106 },
                        FirmwareId = Util.HexStringToByteArray("dd12592e882d")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_4_0_6,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = false
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.3.2.1",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 112 },
                        FirmwareId = Util.HexStringToByteArray("0e6d51f25573")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 98 },
                        FirmwareId = Util.HexStringToByteArray("0e6d51f25573")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = false,
                    CanUpgrade = false,
                    CanConfigureWithOutUpgrade = false,
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.2.2",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 88 },
                        FirmwareId = Util.HexStringToByteArray("236b7be8bfde")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 74 },
                        FirmwareId = Util.HexStringToByteArray("236b7be8bfde")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_4_0_6,
                    CanUpgradeStandardReader = false,
                    CanUpgrade = false,
                    CanConfigureWithOutUpgrade = false
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R8.2.1",
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 83 },
                        FirmwareId = Util.HexStringToByteArray("dab6561e2250")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 69 },
                        FirmwareId = Util.HexStringToByteArray("dab6561e2250")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_4_0_6,
                    CanUpgradeStandardReader = false,
                    CanUpgrade = false,
                    CanConfigureWithOutUpgrade = false
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R7SP8",
                    IsR7 = true,
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 58 },
                        FirmwareId = Util.HexStringToByteArray("cc4f652e8eb8")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 48 },
                        FirmwareId = Util.HexStringToByteArray("cc4f652e8eb8")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = false,
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R7SP3",
                    IsR7 = true,
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 29 },
                        FirmwareId = Util.HexStringToByteArray("90123bdf4908")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 32 },
                        FirmwareId = Util.HexStringToByteArray("DD689621ECBF")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = false
                },
                new FirmwareReleaseInfo {
                    ReleaseName = "R7SP1",
                    IsR7 = true,
                    SAM = new SamVersionInfo {
                        Version = new byte[] { 1, 29 },
                        FirmwareId = Util.HexStringToByteArray("90123bdf4908")
                    },
                    Core = new CoreVersionInfo {
                        Version = new byte[] { 1, 29 },
                        FirmwareId = Util.HexStringToByteArray("90123bdf4908")
                    },
                    MinModuleVersionRequiredForStandardReaderUpgrade = Versions.MODULE_8_6_0_4,
                    MinModuleVersionRequiredForUpgrade = Versions.MODULE_8_6_0_4,
                    CanUpgradeStandardReader = true,
                    CanUpgrade = true,
                    CanConfigureWithOutUpgrade = false
                }
            };
        }

        /// <summary>
        /// Returns the release record for the reader's reported firmware, or
        /// default(FirmwareReleaseInfo) when nothing matches, so callers must handle a missing
        /// result. readerInfo, its FirmwareInfo, and that object's Sam and Core must all be
        /// non-null. The predicate reads them for the first entry, and the table is never empty, so
        /// a null there throws. FirmwareId and ReleaseName take no part in the match; only the
        /// values from Version() are compared.
        /// </summary>
        public static FirmwareReleaseInfo GetFirmwareReleaseInfo(ReaderInfo readerInfo)
        {
            return knownReleases.Find(item => item.SAM.Version() == readerInfo.FirmwareInfo.Sam.Version ||
                                      item.Core.Version() == readerInfo.FirmwareInfo.Core.Version);
        }
    }
}
