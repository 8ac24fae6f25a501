/*
 * Enumerates the result codes an updater reports: success, status-word mismatches, applet
 * selection failures, personalization and PSAM problems, and SNMP message errors from SDI. Each
 * value carries a Description attribute with a readable message, which can be read by reflection.
 * No integers are assigned, so each value's number is its position, starting at zero for
 * OperationOk.
 */
using System;
using System.Linq;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    public enum UpdaterStatus
    {

        /// <summary>
        /// OperationOk is the only success value and, as the first member, is also
        /// default(UpdaterStatus).
        /// </summary>
        [System.ComponentModel.Description("Successful operation")]
        OperationOk,

        /// <summary>
        /// The status-word values differ only in which words they accept; in ISO 7816 a 61XX word
        /// reports that XX response bytes remain to be fetched.
        /// </summary>
        [System.ComponentModel.Description("Incorrect Status Word, was expecting 9000 or 61XX")]
        Expected9000Or61XX,

        [System.ComponentModel.Description("Incorrect Status Word, was expecting 9000 or 9200")]
        Expected9000Or9200,

        [System.ComponentModel.Description("Incorrect Status Word, was expecting 9000")]
        Expected9000,

        [System.ComponentModel.Description("Incorrect Status Word, was expecting 9000 or 9200 or 61XX")]
        Expected9000Or9200or61XX,

        [System.ComponentModel.Description("Could not Select Firmware Updater Applet")]
        ErrorSelectingFirmwareApplet,

        [System.ComponentModel.Description("Could not Select Bootloader Updater Applet")]
        ErrorSelectingBootloaderApplet,

        [System.ComponentModel.Description("Could not Select Configuration Updater Applet")]
        ErrorSelectingConfigurationApplet,

        [System.ComponentModel.Description("Personalization of Applet Failed")]
        PersonalizationFailed,

        [System.ComponentModel.Description("Testing of Applet Failed")]
        PersonalizationTestingFailed,

        [System.ComponentModel.Description("Problem loading the Configuration File")]
        ProblemLoadingConfig,

        /// <summary>
        /// Several descriptions embed \n line breaks, so any text shown from them spans multiple
        /// lines.
        /// </summary>
        [System.ComponentModel.Description("Configuration Key not found in Production SAM.\n Make sure you have prepared Production SAM Correctly!")]
        PSAMEntryNotFound,

        [System.ComponentModel.Description("An unknown error occurred when communicating to Production SAM.\n Make sure have prepared Production SAM Correctly and it is inserted properly")]
        PSAMUnknownError,

        [System.ComponentModel.Description("Not PSAM. Wrong Card")]
        NotPSAM,

        /// <summary>
        /// The minimum version 0.14 appears only in this text; nothing in the enum enforces it.
        /// </summary>
        [System.ComponentModel.Description("Wrong PSAM Version.\n(Must be >= 0.14)")]
        WrongPSAMVersion,

        [System.ComponentModel.Description("Failed to purge the data in the updater instance")]
        FailedToPurge,

        [System.ComponentModel.Description("SAM rejected the message from SDI because of invalid authentication.\nPlease make sure that you are using correct PSAM")]
        InvalidSNMPMessageAuthentication,

        [System.ComponentModel.Description("SAM rejected the message from SDI because the SNMP message is invalid.\n")]
        InvalidSNMPMessage,

        [System.ComponentModel.Description("Problem getting the SNMP message from SDI.\nTry again, if Problem persists then see log file for details.")]
        ProblemGetMessageFromSDI,

        [System.ComponentModel.Description("Internal Validation Failed")]
        ValidationFailed,

        [System.ComponentModel.Description("PSAM is full, please flush vault.")]
        PSAMFull,

        /// <summary>
        /// Adding new values at the end keeps existing integers unchanged, while inserting one
        /// earlier shifts every later value.
        /// </summary>
        [System.ComponentModel.Description("Unable to flush PSAM vault")]
        PSAMErrorFlushVault
    }
}
