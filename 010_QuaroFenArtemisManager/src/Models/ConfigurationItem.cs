/*
 * Describes one configuration item by data model protocol, hive code, card type and a selection
 * flag. Identity rests on hive code and card type only, and Equals and GetHashCode agree on that
 * pair.
 */
using System;
using System.Security.Cryptography;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaroFen.ArtemisManager.Models
{
    public class ConfigurationItem : IEquatable<ConfigurationItem>
    {
        #region Public Properties

        public FrameProtocol.EnumType DataModelProtocol { get; set; }

        public uint HiveCode { get; set; }

        public uint CardType { get; set; }

        public bool Selected { get; set; }

        #endregion
        #region Constructor

        public ConfigurationItem(FrameProtocol.EnumType DataModelProtocol, uint HiveCode, uint cardType, bool selected)
        {
            this.DataModelProtocol = DataModelProtocol;
            this.HiveCode = HiveCode;
            CardType = cardType;
            Selected = selected;
        }
        #endregion
        #region IEquatable

        /// <summary>
        /// DataModelProtocol and Selected are ignored, so two items that differ only in those count
        /// as equal.
        /// </summary>
        public bool Equals(ConfigurationItem other)
        {
            //We only want to compare hivecode and card type to identify individual CI's

            if (other.HiveCode == HiveCode && other.CardType == CardType)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // unchecked lets a hive code above int.MaxValue wrap to a negative int, and lets the
            // product wrap instead of throwing. For example, HiveCode 2 and CardType 5 give 794 ^
            // 5 = 799.
            unchecked
            {
                return ((int)HiveCode * 397) ^ (int)CardType;
            }
        }
        #endregion
    }
}
