/*
 * Keyboard layouts as implicit byte codes, US 0 through CUSTOM 4, so reordering members changes
 * their values.
 */
using System.ComponentModel;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum KeyboardLayout : byte
    {
        [Description("US")]
            US,
        [Description("German")]
            DE,
        [Description("United Kingdom")]
            UK,
        [Description("French")]
            FR,
        [Description("Custom")]
        CUSTOM
    }
}
