/*
 * Holds an application's key settings and converts them to and from a one-byte encoding. The upper
 * nibble carries the change-key access rights and bits 0-3 the four flags. The byte constructor
 * decodes with the same masks EncodedValue packs with, so decoding a byte and re-encoding it
 * returns the same byte. The field constructor and the setters let callers build a byte from
 * parts.
 */
using System;
using System.Text;
using QuaroFen;

namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    public class DESfireKeySettings
    {

        private byte changeKeyAccessRights;
        private bool allowChangeMasterKey;
        private bool freeDirectoryList;
        private bool freeCreateDelete;
        private bool configurationChangeable;

        /// <summary>
        /// Stores each argument unchanged; nothing here is validated.
        /// </summary>
        public DESfireKeySettings(bool allowChangeMasterKey, bool freeDirectoryList, bool freeCreateDelete, bool configurationChangeable, byte changeKeyAccessRights) {
            this.allowChangeMasterKey = allowChangeMasterKey;
            this.freeCreateDelete = freeCreateDelete;
            this.freeDirectoryList = freeDirectoryList;
            this.configurationChangeable = configurationChangeable;
            this.changeKeyAccessRights = changeKeyAccessRights;
        }

        public DESfireKeySettings(byte encodedValue) {
            // Example: 0xE9 gives changeKeyAccessRights 0x0E, and bits 0x01 and 0x08 set
            // allowChangeMasterKey and configurationChangeable, while freeDirectoryList and
            // freeCreateDelete stay false.
            changeKeyAccessRights = (byte) ((encodedValue >> 4) & 0x0F);
            allowChangeMasterKey = ((encodedValue & 0x01) == 0x01);
            freeDirectoryList = ((encodedValue & 0x02) == 0x02);
            freeCreateDelete = ((encodedValue & 0x04) == 0x04);
            configurationChangeable = ((encodedValue & 0x08) == 0x08);
        }

        public byte ChangeKeyAccessRights
        {
            get {
                return changeKeyAccessRights;
            }
            // Any byte is accepted, but EncodedValue keeps only its low four bits.
            set {
                changeKeyAccessRights = value;
            }
        }

        public bool AllowChangeMasterKey
        {
            get {
                return allowChangeMasterKey;
            }
            set {
                allowChangeMasterKey = value;
            }
        }

        public bool FreeDirectoryList
        {
            get {
                return freeDirectoryList;
            }
            set {
                freeDirectoryList = value;
            }
        }

        public bool FreeCreateDelete
        {
            get {
                return freeCreateDelete;
            }
            set {
                freeCreateDelete = value;
            }
        }

        public bool ConfigurationChangeable
        {
            get {
                return configurationChangeable;
            }
            set {
                configurationChangeable = value;
            }
        }

        public byte EncodedValue
        {
            get {
                // The shift and the 0xF0 mask drop the upper nibble of the stored value: 0x1F is
                // encoded as 0xF0 before the flag bits are ORed in.
                byte encodedValue = (byte) ((changeKeyAccessRights << 4) & 0xF0);
                if (allowChangeMasterKey)
                    encodedValue |= 0x01;
                if (freeDirectoryList)
                    encodedValue |= 0x02;
                if (freeCreateDelete)
                    encodedValue |= 0x04;
                if (configurationChangeable)
                    encodedValue |= 0x08;
                return encodedValue;
            }
        }

        /*  <!- Supplementary Functions for displaying object containts-> */

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(Resources.STR_KEY_SETTINGS);
            builder.AppendLine(String.Format(Resources.STR_CONFIG_CHANABLE, configurationChangeable));
            builder.AppendLine(string.Format(Resources.STR_CHANGE_KEY_ACCESS_RIGHTS, changeKeyAccessRights));
            builder.AppendLine(string.Format(Resources.STR_ALLOW_CHANGE_MASTER_KEY, allowChangeMasterKey));
            builder.AppendLine(string.Format(Resources.STR_FREE_DIRECTORY_LIST, freeDirectoryList));
            builder.AppendLine(string.Format(Resources.STR_FREE_CREATE_DELETE, freeCreateDelete));
            
            // The closing line is chosen from freeCreateDelete alone, after the raw flag values
            // have been printed.
            if (freeCreateDelete)
            {
                builder.AppendLine(Resources.STR_CANCREATE_CANDELETE);
            }
            else
            {
                builder.AppendLine(Resources.STR_NO_CANCREATE_CANDELETE);
            }        
            return builder.ToString();
        }

    }
}
