/*
 * Models the PICC master key's four configuration flags, all true after construction, and packs
 * them into a settings byte with ToByte. The bit positions match the flags of DESfireKeySettings:
 * 0x01 master key changeable, 0x02 directory listing, 0x04 create/delete, 0x08 configuration
 * changeable. The upper nibble is left 0.
 */
using System;
using System.Text;
using QuaroFen;

namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    public class DESfirePiccMasterKeySettings
    {

        private bool isThisConfigChangeable;
        private bool allowCreateOrDeleteAppWithoutPiccMasterAuth;
        private bool allowDirListAccessWithoutAuth;
        private bool isPiccMasterKeyChangeable;

        public DESfirePiccMasterKeySettings()
        {
            // With these defaults ToByte returns 0x0F; clearing only AllowDirListAccessWithoutAuth
            // gives 0x0D.
            IsPiccMasterKeyChangeable = true;
            AllowCreateOrDeleteAppWithoutPiccMasterAuth = true;
            AllowDirListAccessWithoutAuth = true;
            IsThisConfigChangeable = true;
        }

        public bool IsThisConfigChangeable
        {
            get
            {
                return isThisConfigChangeable;
            }
            set
            {
               isThisConfigChangeable = value;
            }
        }

        public bool AllowCreateOrDeleteAppWithoutPiccMasterAuth
        {
            get
            {
                return allowCreateOrDeleteAppWithoutPiccMasterAuth;
            }
            set
            {
                allowCreateOrDeleteAppWithoutPiccMasterAuth = value;
            }
        }

        public bool AllowDirListAccessWithoutAuth
        {
            get
            {
                return allowDirListAccessWithoutAuth;
            }
            set
            {
                allowDirListAccessWithoutAuth = value;
            }
        }

        public bool IsPiccMasterKeyChangeable
        {
            get
            {
                return isPiccMasterKeyChangeable;
            }
            set
            {
                isPiccMasterKeyChangeable = value;
            }
        }

        public byte ToByte()
        {
            // Each flag contributes one bit by OR, and the upper four bits are never set, so this
            // byte carries no change-key access rights.
            return (byte)(
                (isThisConfigChangeable ? 0x8 : 0) |
                (allowCreateOrDeleteAppWithoutPiccMasterAuth ? 0x4 : 0) |
                (allowDirListAccessWithoutAuth ? 0x2 : 0) |
                (isPiccMasterKeyChangeable ? 0x1: 0)
            );
        }

        /*  <!- Supplementary Functions for displaying object containts-> */
        
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(Resources.STR_CONFIG_SETTINGS); 
            builder.AppendLine(String.Format(Resources.STR_CONFIG_CHANABLE, IsThisConfigChangeable));
            // The change-key access rights line always shows DESfireKeyId.Key00, because ToByte
            // carries no such field.
            builder.AppendLine(string.Format(Resources.STR_CHANGE_KEY_ACCESS_RIGHTS, DESfireKeyId.Key00)); 
            builder.AppendLine(string.Format(Resources.STR_ALLOW_CHANGE_MASTER_KEY, IsPiccMasterKeyChangeable));
            builder.AppendLine(string.Format(Resources.STR_ALLOW_DIR_LIST_ACCESS, AllowDirListAccessWithoutAuth));
            builder.AppendLine(string.Format(Resources.STR_FREE_CREATE_DELETE, AllowCreateOrDeleteAppWithoutPiccMasterAuth));
            // The closing line depends only on AllowCreateOrDeleteAppWithoutPiccMasterAuth.
            if (AllowCreateOrDeleteAppWithoutPiccMasterAuth)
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
