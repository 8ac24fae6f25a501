/*
 * Holds the master application's settings: a fixed application id 0 with one key, plus mutable key
 * settings and key algorithm. These start as null and as the enum's default until they are set,
 * and ToString renders everything through resource format strings.
 */
using System;
using System.Text;
using QuaroFen;

namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    public class DESfirePICCMasterApplication 
    {

        public const int ApplicationId = 0;
        public const int NumberOfKeys = 1;
        private DESfirePiccMasterKeySettings keySettings;
        private DESfireKeyAlgorithm keyAlgo;

        public DESfirePICCMasterApplication() { }

        // Key Settings of PIC Master key

        public DESfirePiccMasterKeySettings KeySettings
        {
            get
            {
                return keySettings;
            }
            set
            {
               keySettings = value;
            }
        }

        // Key Algorithm used to generate master key.

        public DESfireKeyAlgorithm KeyAlgo
        {
            get
            {
                return keyAlgo;
            }
            set
            {
                keyAlgo = value;
            }
        }

        /*  <!- Supplementary Functions for displaying object containts-> */
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // The resource STR_APPLICATION_ID serves as the numeric format string for the id 0.
            builder.AppendLine(String.Format(Resources.STR_APP_ID, ApplicationId.ToString(Resources.STR_APPLICATION_ID)));
            builder.Append(String.Format(Resources.STR_NUMBER_OF_KEYS, NumberOfKeys));
            builder.Append(String.Format(Resources.STR_KEY_ALGO, KeyAlgo));
            // Unset key settings print a placeholder line instead of calling ToString on null.
            if (KeySettings == null)
            {
               builder.AppendLine(Resources.STR_NO_KEY_SETTINGS);
            }
            else
            {
               builder.AppendLine(KeySettings.ToString());
            }
            return builder.ToString();
        }
    }
}
