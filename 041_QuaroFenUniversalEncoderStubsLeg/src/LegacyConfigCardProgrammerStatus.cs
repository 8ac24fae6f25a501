/*
 * Lists the 16-bit status codes the reader can return in a command error's two data bytes.
 * ExecuteCommand converts only values defined here into LegacyConfigCardProgrammerException, which
 * takes its message from the Description attribute. Any code not listed, such as 0xAF09, is
 * reported as an ArtemisMessageException instead.
 */
using System.ComponentModel;

namespace QuaroFen.UniversalEncoder.Stubs.LegacyConfigCardProgrammer
{
    public enum LegacyConfigCardProgrammerStatus : ushort
    {
        [Description("Command Not supported")]
        COMMAND_NOT_SUPPORTED = 0xaf01,
        [Description("Unexpected Status word when communicating to the card")]
        UNEXPECTED_STATUS_WORD = 0xaf02,
        [Description("Communication Error when exchanging commands with the card")]
        COMMUNICATION_ERROR = 0xaf03,
        [Description("Encoder does not have enough credits")]
        OUT_OF_CREDITS = 0xaf04,
        [Description("Card is already configured")]
        CARD_ALREADY_CONFIGURED = 0xaf05,
        [Description("Configuration of Blank Picopass card is not allowed")]
        CONFIG_OF_BLANK_CARD_NOT_ALLOWED = 0xaf06,
        [Description("Card was expected to be configured")]
        CARD_NOT_CONFIGURED = 0xaf07,
        [Description("Card is incorrectly configured and can not be used as config card")]
        NOT_CORRECTLY_CONFIGURED = 0xaf08
    }
}
