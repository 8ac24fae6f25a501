using System;
using System.Collections.Generic;
using System.Globalization;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Config item item, remains static since does not change throughout application use. This manages the displaying of the configuration items, that is
    /// the need or not to show the name and values of the configuration items.
    /// <example>
    /// <ConfigItem>
    ///    <OID>1.3.6.1.4.1.39618.1.4.2.6</OID>
    ///    <Description>Make all key in keyslot 0 invalid(backup).</Description>
    ///    <Category>Key Management Configuration Bundle</Category>
    ///    <Label>Key Management Configuration Bundle</Label>
    ///    <TargetTypes>
    ///      <TargetType>OEM</TargetType>
    ///    </TargetTypes>
    ///    <BoardsRevs>
    ///      <BoardRev>R1</BoardRev>
    ///      <BoardRev>R2</BoardRev>
    ///      <BoardRev>R3</BoardRev>
    ///      <BoardRev>Rev040</BoardRev>
    ///    </BoardsRevs>
    ///    <Types>
    ///      <EntryType>
    ///        <ConfigDataType>UInt</ConfigDataType>
    ///        <DefaultValue>0x44332211</DefaultValue>
    ///        <Label>lblRefreshKey</Label>
    ///        <UniqueId>Bundle-1</UniqueId>
    ///        <Enabled>true</Enabled>
    ///        <Visible>true</Visible>
    ///      </EntryType>
    ///    </Types>
    ///  </ConfigItem>
    /// </example>
    /// </summary>
    public class ConfigItem
    {

        /// <summary>OID (required) ie: 1.3.6.1.4.1.39618.1.4.2.6</summary>
        public string OID;
        /// <summary>Description (required)</summary>
        public string Description;
        /// <summary>Label (required) ie: Key Management, used to generically cover string types that dont enum to a string</summary>
        public string Label;
        /// <summary>Category (optional) i.e. TUI</summary>
        public string Category;
        /// <summary>Target Types list (optional) currently OEM/SE/SAM</summary>
        public List<TargetType> TargetTypes;
        /// <summary>Board Revs list (optional) currently R1-R6 or RevXXX, if missing it is assumed that the operation is permited for all boards revisions.</summary>
        public List<CoreBoardRev.EnumType> BoardsRevs;
        /// <summary>Min artemis release that is compatible with this OID (required)</summary>
        public Release MinRelease;
        /// <summary>Max artemis release (required) ie: Any if there is no max or R2 if this OID is only compatibile with R1 or R2</summary>
        public Release MaxRelease;
        /// <summary>Is this OID a keypad item, needed by the TUI/UI config app</summary>
        public bool IsKeypadItem;
        /// <summary>Is this OID a prox item, needed by the TUI/UI config app</summary>
        public bool IsProxItem;
        /// <summary>Is this OID a LCD item, needed by the TUI/UI config app</summary>
        public bool IsLCDItem;
        /// <summary>Is this OID a BIO item, needed by the TUI/UI config app</summary>
        public bool IsBioItem;
        /// <summary>Is this OID a RS485 item, needed by the TUI/UI config app</summary>
        public bool IsRS485Item;
        /// <summary>SQlite3 DB config entry defining the validity/non validity of the OID</summary>
        public bool Display;
        /// <summary>Should this OID be visible in the customer view, This applies to RS232/USB (OEM) Readers</summary>
        public bool IsCustomerViewOEMRdrVisible;
        /// <summary>Should this OID be visible in the customer view, This applies to RS485/UART (SE) Readers</summary>
        public bool IsCustomerViewSERdrVisible;
        /// <summary>Should this OID be visible in the customer view, This applies to SAMs</summary>
        public bool IsCustomerViewSAMVisible;
        /// <summary>Config Type List,(required) Each OID can have multiple config types ie: Unicode String, Int, Bool, Unsigned Int.. This is the defining type for the OID config commands</summary>
        public List<ConfigType> Types;
        /// <summary>SQlite3 DB config entry defining the validity/non validity of the OID, this gets derived from MinRelease and MaxRelease</summary>
        public bool UserSaved;
        /// <summary>ConfigItem Default Constructor, context assumption defaults to true, MinRelease defaults to Release.R1, 
        /// MaxRelease defaults to Release.Any</summary>
        public ConfigItem()
        {
            // Every target type and every board revision is allowed by default, so a definition
            // that lists none of them applies to all of them.
            Display = true;
            MinRelease = Release.R1;
            MaxRelease = Release.Any;
            IsCustomerViewOEMRdrVisible = true;
            IsCustomerViewSERdrVisible = true;
            IsCustomerViewSAMVisible = true;
            TargetTypes = new List<TargetType>();
            // The enum names are parsed back into values, which gives one entry per declared name,
            // aliases included.
            foreach (string name in Enum.GetNames(typeof(TargetType)))
            {
                TargetTypes.Add((TargetType)Enum.Parse(typeof(TargetType), name));
            }
            BoardsRevs = new List<CoreBoardRev.EnumType>();
            foreach (string name in Enum.GetNames(typeof(CoreBoardRev.EnumType)))
            {
                BoardsRevs.Add((CoreBoardRev.EnumType)Enum.Parse(typeof(CoreBoardRev.EnumType), name));
            }
            IsKeypadItem = false;
            IsProxItem = false;
            IsLCDItem = false;
            IsBioItem = false;
            IsRS485Item = false;
        }

        /// <summary>
        /// Prefered Description when adding into combo items, overrides the ToString() class
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Description;
        }

        /// <summary>
        /// Get the whole value for this OID into a hexadecimal string (ready to be sent to the device!)
        /// </summary>
        /// <returns></returns>
        public string NewValue
        {
            get
            {
                string retValue = string.Empty;
                // Each type's value is joined in the order of Types with no separator. This throws
                // if Types is null, and a value that was never set adds nothing.
                foreach (ConfigType crt in Types)
                {
                    retValue += crt.NewValue;
                }
                return retValue;
            }
        }

    }

    /// <summary>
    /// The Config Type, each OID holds an entry into this class to describe the validity and data type for that OID. 
    /// This could bre re-factored to support the ability for an OID to allow different types.
    /// </summary>
    public class ConfigType
    {
        private string internalValue;
        /// <summary>Default Value for the OID stored in this ConfigType, if no value selected during run-time assume defaultValue</summary>
        public string DefaultValue;
        /// <summary>ConfigDataType, the type of data stored in the OID, this is used by YAML to store the data and read the data</summary>
        public ConfigDataType Type;
        /// <summary>Label for the contents, this could be better used and renamed</summary>
        public string Label;
        /// <summary>Unique ID for the OID Config type, this might not be needed as we have the OID</summary>
        public string UniqueId;
        /// <summary>Custom View class from a TUI/UI application point of view, there is a great need for this class. This identifies the type of view for the TUI/UI, there should only exist a 
        /// small number of views any more should be identified as a composite view.abstract
        /// 
        /// ie: TUI_DateTime/Unknown view. This is not yet used by QuaroFen.Smartcard.Reader.Artemis.TUIConfig but is read and ready for use.</summary>
        public string CustomView;
        /// <summary>Enable/Disable the OID in the TUI/UI applications</summary>
        public bool Enabled;
        /// <summary>Show/Hide the OID in the TUI/UI applications</summary>
        public bool Visible;
        public int MinimumLength;

        /// <summary>
        /// Create a configuration item Type for an item
        /// </summary>
        /// <param name="type"></param>
        /// <param name="uniqueId"></param>
        /// <param name="label"></param>
        /// <param name="defaultValue"></param>
        public ConfigType(ConfigDataType type, string uniqueId, string label, string defaultValue) : this(type, uniqueId, label, defaultValue, "true", "true") {}

        /// <summary>
        /// Create a configuration item type for an item. Sets up enabled and visibility as true. 
        /// Hex numbers are prefixed with 0x to allow reading in configuration tool in base 16.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="uniqueId"></param>
        /// <param name="label"></param>
        /// <param name="defaultValue"></param>
        /// <param name="enable"></param>
        /// <param name="visible"></param>
        public ConfigType(ConfigDataType type, string uniqueId, string label, string defaultValue, string enable, string visible)
        {
            UniqueId = uniqueId;
            Label = label;
            Type = type;

            // TryParse sets the out value to false when parsing fails, so a string that cannot be
            // parsed gives false, not the true set here.
            Enabled = true;
            Boolean.TryParse(enable, out Enabled);

            Visible = true;
            Boolean.TryParse(visible, out Visible);

            //
            // Convert the default value into a general form that is common to both software and firmware:
            // 
            switch (Type)
            {
                case ConfigDataType.Bool:
                    // This throws for anything other than "true" or "false" in any letter case,
                    // and it stores "True" or "False" in that casing.
                    defaultValue = Boolean.Parse(defaultValue.ToLower()).ToString();
                    break;
                case ConfigDataType.ByteFlag:
                case ConfigDataType.ByteEnum:
                case ConfigDataType.Byte:
                {
                    // A default given in hex and one given in decimal both end up as "0x" plus hex
                    // digits padded to the width of the type. For example, "10" becomes "0x0A" and
                    // "0xa" becomes "0x0A". A value out of range throws OverflowException.
                    if (defaultValue.ToLower().StartsWith("0x"))
                    {
                        defaultValue = defaultValue.Remove(0,2);
                        defaultValue = "0x" + byte.Parse(defaultValue, NumberStyles.HexNumber).ToString("X2");
                    }
                    else
                    {
                        defaultValue = "0x" + byte.Parse(defaultValue).ToString("X2");
                    }
                    break;
                }
                case ConfigDataType.UShortFlag:
                case ConfigDataType.UShort:
                {
                    if (defaultValue.ToLower().StartsWith("0x"))
                    {
                        defaultValue = defaultValue.Remove(0,2);
                        // The ushort width pads to four digits. For example, "300" becomes
                        // "0x012C".
                        defaultValue = "0x" + ushort.Parse(defaultValue, NumberStyles.HexNumber).ToString("X4");
                    }
                    else
                    {
                        defaultValue = "0x" + ushort.Parse(defaultValue).ToString("X4");
                    }
                    break;
                }
                case ConfigDataType.UIntFlag:
                case ConfigDataType.UIntEnum:
                case ConfigDataType.UInt:
                {
                    if (defaultValue.ToLower().StartsWith("0x"))
                    {
                        defaultValue = defaultValue.Remove(0,2);
                        // The uint width pads to eight digits, so "0x44332211" stays as it is and
                        // "1" becomes "0x00000001".
                        defaultValue = "0x" + uint.Parse(defaultValue, NumberStyles.HexNumber).ToString("X8");
                    }
                    else
                    {
                        defaultValue = "0x" + uint.Parse(defaultValue).ToString("X8");
                    }
                    break;
                }
                    
            }
                
            // Other types, strings included, are stored just as they were given. A null default
            // only fails for the numeric and Bool types.
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// Set the internal new value to empty
        /// </summary>
        public void Reset()
        {
            // After Reset, NewValue is empty, and ConfigItem.NewValue then adds nothing for this
            // type.
            internalValue = string.Empty;
        }

        /// <summary>
        /// Get or set the new value, the value is stored as a hexadecimal string sized for its data type
        /// </summary>
        public string NewValue
        {
            get
            {
                return internalValue;
            }
             
            set
            {
                //
                // This is a means to convert the value into a common
                // format for both software and firmware
                //
                switch (Type)
                {
                    // Bool goes through the byte conversion, so it expects hex text such as "01",
                    // not "True". The "0x" prefix is optional because Convert with base 16 accepts
                    // it.
                    case ConfigDataType.Bool:       // Single Byte Value must be length 0x0001 ie: 0x01.
                    case ConfigDataType.ByteFlag:
                    case ConfigDataType.ByteEnum:
                    case ConfigDataType.Byte:
                        // The value is stored without a "0x" prefix, unlike DefaultValue, and
                        // padded to two digits. For example, "0xA" is stored as "0A". Hex out of
                        // range throws OverflowException.
                        internalValue = Convert.ToByte(value, 16).ToString("X2");
                        break;
                    case ConfigDataType.UShortFlag: // Double Byte value must be length 0x0002 i.e.: 0x1234.
                    case ConfigDataType.UShort:
                        // This pads to four digits. For example, "12" is stored as "0012".
                        internalValue = Convert.ToUInt16(value, 16).ToString("X4");
                        break;                 
                    case ConfigDataType.UIntFlag:    // Quad Byte Value must be length 0x0004 i.e.: 0x12345678.
                    case ConfigDataType.UIntEnum:
                    case ConfigDataType.UInt:
                        // This pads to eight digits. For example, "FF" is stored as "000000FF".
                        internalValue = Convert.ToUInt32(value, 16).ToString("X8");
                        break;
                    default:
                        // Types that are not numeric are stored unchanged, with no check on their
                        // length or format.
                        internalValue = value;
                        break;
                }
            }
        }
    }

      
    /// <summary>
    /// Comparer Class, compares two config items based on OID.
    /// </summary>
    public class ConfigurationItemOidComparer : IEqualityComparer<ConfigurationItem>
    {
        /// <summary>
        /// Constructor for the comparer class
        /// </summary>
        public ConfigurationItemOidComparer()
        {
        }

        /// <summary>
        /// Simple is equal if the OID's are the same
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Equals(ConfigurationItem x, ConfigurationItem y)
        {
            // Two OIDs are equal when they match after surrounding whitespace is trimmed. This
            // throws if either item or its Oid is null.
            return (x.Oid.Trim() == y.Oid.Trim());
        }

        /// <summary>
        /// Hash code of the item's trimmed OID.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int GetHashCode(ConfigurationItem obj)
        {
            // The hash comes from the trimmed OID, so two items that Equals treats as the same
            // give the same hash.
            return obj.Oid.Trim().GetHashCode();
        }
    }

    /// <summary>
    /// Simple wrapper class for config items
    /// </summary>
    public class ConfigurationItemsArgs : EventArgs
    {

        /// <summary>
        /// the configuration item for the register
        /// </summary>
        private ConfigurationItem configurationItem;

        /// <summary>
        /// internal constructor only
        /// </summary>
        /// <param name="item">ConfigurationItem</param>
        internal ConfigurationItemsArgs(ConfigurationItem item)
        {
            this.configurationItem = item;
        }

        /// <summary>
        /// Get Configuration Item
        /// </summary>
        public ConfigurationItem ConfigurationItem
        {
            get
            {
                return this.configurationItem;
            }
        }
    }
}
