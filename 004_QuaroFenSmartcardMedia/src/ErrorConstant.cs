/*
 * Holds the fixed English texts of the media cards as const strings. Callers compile const values
 * into themselves, so a changed text reaches another assembly only once that assembly is rebuilt.
 * The card names are sorted ordinally by constant name.
 */
namespace QuaroFen.Smartcard.Media
{
    /// <summary>
    /// Texts of the media cards: the card names returned by ToString, the identification lines of
    /// BaseMedia.ToString and the null-argument messages.
    /// </summary>
    public static class ErrorConstant
    {
        /// <summary>
        /// Messages for null arguments. The text names what was null, not a parameter.
        /// </summary>
        public const string ARGUMENT_NULL_MEDIA_NOT_USED = "Argument null: media not used";
        public const string ARGUMENT_NULL_FRONTEND = "Argument null: front end";

        /// <summary>
        /// Composite format strings with one {0} placeholder. Each ends in a single "\n" rather
        /// than Environment.NewLine, so formatted lines appended one after another form a block of
        /// separate lines.
        /// </summary>
        public const string MIFARE_CLASSIC_1K_MEDIA_CARD_USED_PROTOCOL = "Used protocol: {0}\n";
        public const string MIFARE_CLASSIC_1K_MEDIA_CARD_USED_UID = "Used UID: {0}\n";
        public const string MIFARE_CLASSIC_1K_MEDIA_CARD_USED_ATQA = "Used ATQA: {0}\n";
        public const string MIFARE_CLASSIC_1K_MEDIA_CARD_USED_SAK = "Used SAK: {0}\n";
        public const string MIFARE_CLASSIC_1K_MEDIA_CARD_USED_PCSC_ATR = "Used PC/SC ATR: {0}\n";

        /// <summary>
        /// Ordinal order explains the ISO entries: "ISO14443A_..." and "ISO14443B_..." come before
        /// "ISO14443_..." because 'A' and 'B' sort before '_'. Likewise "SEOS_NATIVE_16K" precedes
        /// "SEOS_NATIVE_8K".
        /// </summary>
        public const string DESFIRE06_MEDIA_CARD = "DESFire 06 Media Card";
        public const string DESFIRE10_MEDIA_CARD = "DESFire 10 Media Card";
        public const string DESFIRE10_RANDOM_ID_MEDIA_CARD = "DESFire 10 Random ID Media Card";
        public const string FELICA_MEDIA_CARD = "FeliCa Media Card";
        public const string HITAG_1S_MEDIA_CARD = "HiTag 1S Media Card";
        public const string HITAG_2_MEDIA_CARD = "HiTag 2 Media Card";
        public const string ISO14443A_L3_MEDIA_CARD = "ISO14443A L3 Media Card";
        public const string ISO14443A_L4_MEDIA_CARD = "ISO14443A L4 Media Card";
        public const string ISO14443B_L3_MEDIA_CARD = "ISO14443B L3 Media Card";
        public const string ISO14443B_L4_MEDIA_CARD = "ISO14443B L4 Media Card";
        public const string ISO14443_L3_MEDIA_CARD = "ISO14443 L3 Media Card";
        public const string ISO14443_L4_MEDIA_CARD = "ISO14443 L4 Media Card";
        public const string ISO14443_MEDIA_CARD = "ISO14443 Media Card";
        public const string ISO15693_MEDIA_CARD = "ISO15693 Media Card";
        public const string JCOP_MEDIA_CARD = "JCOP Media Card";
        public const string LF_MEDIA_CARD = "LF Media Card";
        /// <summary>
        /// This is the one card text that does not end in "Media Card". It differs from
        /// NOT_MEDIA_CARD and UNKNOWN_MEDIA_CARD.
        /// </summary>
        public const string MEDIA_NOT_USED = "Media Not Used";
        public const string MIFARE_CLASSIC_1K_MEDIA_CARD = "MIFARE Classic 1K Media Card";
        public const string MIFARE_CLASSIC_4K_MEDIA_CARD = "MIFARE Classic 4K Media Card";
        public const string MIFARE_PLUS_S_MEDIA_CARD = "MIFARE Plus S Media Card";
        public const string MIFARE_PLUS_X_MEDIA_CARD = "MIFARE Plus X Media Card";
        public const string MIFARE_ULTRALIGHT_MEDIA_CARD = "MIFARE Ultralight Media Card";
        public const string NOT_MEDIA_CARD = "Not Media Card";
        public const string OPACITY_MEDIA_CARD = "Opacity Media Card";
        public const string PICOPASS_CM_MEDIA_CARD = "PicoPass CM Media Card";
        public const string PICOPASS_LEGACY_ID_MEDIA_CARD = "PicoPass Legacy ID Media Card";
        public const string PICOPASS_MEDIA_CARD = "PicoPass Media Card";
        public const string PICOPASS_SO_ONLY_MEDIA_CARD = "PicoPass SO Only Media Card";
        public const string PIV_MEDIA_CARD = "PIV Media Card";
        public const string SEOS_NATIVE_16K_MEDIA_CARD = "Seos Native 16K Media Card";
        public const string SEOS_NATIVE_8K_MEDIA_CARD = "Seos Native 8K Media Card";
        public const string SEOS_NATIVE_MEDIA_CARD = "Seos Native Media Card";
        public const string UNKNOWN_MEDIA_CARD = "Unknown Media Card";
        public const string VERAYO_MX_HW_MEDIA_CARD = "Verayo MX HW Media Card";
    }
}
