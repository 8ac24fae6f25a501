/*
 * Reports card-programmer failures as an exception that keeps its numeric status and takes its
 * message from Util.GetEnumDescription applied to that status.
 */
using System.ComponentModel;
using System;
using System.Text;

namespace QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer
{
    public class ConfigCardProgrammerException : Exception
    {
        /// <summary>
        /// Public and writable; the constructor sets it to the status it was given.
        /// </summary>
        public ConfigCardProgrammerStatus Status;

        public ConfigCardProgrammerException(ConfigCardProgrammerStatus status) : base(Util.GetEnumDescription(status))
        {
            Status = status;
        }
    }

    public enum ConfigCardProgrammerStatus : ushort
    {
        [Description("Command Not supported")]
        COMMAND_NOT_SUPPORTED = 0x8F01,
        [Description("Unexpected Status word when communicating to the card")]
        UNEXPECTED_STATUS_WORD,
        [Description("Communication Error when exchanging commands with the card")]
        COMMUNICATION_ERROR,
        [Description("Encoder does not have enough credits")]
        OUT_OF_CREDITS,
        [Description("Invalid SNMP key for configuration cards")]
        INVALID_SNMP_KEY,
        [Description("Version of applet in the configcards is not supported")]
        INCOMPATIBLE_JCOP_APPLET,
    }
}
