/*
 * Int codes 0 to 18 naming keystroke slots: a card-in stroke at 0, then prestroke and poststroke
 * pairs for CSN, PACS, three custom and four custom PACS slots, so each prestroke is odd and its
 * poststroke is the next number.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum KeyStrokeType
    {
        CARD_INSTROKE = 0,
        CSN_PRESTROKE = 1,
        CSN_POSTSTROKE = 2,
        PACS_PRESTROKE = 3,
        PACS_POSTSTROKE = 4,
        CUSTOM1_PRESTROKE = 5,
        CUSTOM1_POSTSTROKE = 6,
        CUSTOM2_PRESTROKE = 7,
        CUSTOM2_POSTSTROKE = 8,
        CUSTOM3_PRESTROKE = 9,
        CUSTOM3_POSTSTROKE = 10,
        CUSTOM_PACS1_PRESTROKE = 11,
        CUSTOM_PACS1_POSTSTROKE = 12,
        CUSTOM_PACS2_PRESTROKE = 13,
        CUSTOM_PACS2_POSTSTROKE = 14,
        CUSTOM_PACS3_PRESTROKE = 15,
        CUSTOM_PACS3_POSTSTROKE = 16,
        CUSTOM_PACS4_PRESTROKE = 17,
        CUSTOM_PACS4_POSTSTROKE = 18,
    };
}
