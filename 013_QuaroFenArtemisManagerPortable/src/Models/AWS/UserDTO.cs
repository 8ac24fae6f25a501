/*
 * Describes the JSON shape of a user record for Json.NET: a root object holding categories,
 * connections, shared and owned templates and user info, with nested classes for each level.
 * Templates carry lists of config items, and each item's properties object groups settings as
 * flags, integers and strings. Deserialization walks from the root into the nested types by
 * matching JSON keys to the property names exactly as written, since no names are given in the
 * attributes. The email field alone goes through a custom converter.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using QuaroFen.ArtemisManager.Portal.Helpers.JsonConverters;

namespace QuaroFen.ArtemisManager.Portable.Models.AWS
{
    /// <summary>
    /// OptIn means only members marked JsonProperty are read or written, so a member added to the
    /// root without the attribute is skipped silently. The nested classes lack this attribute, so
    /// Json.NET's default opt-out mode applies to them and every public property is serialized
    /// whether marked or not.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class UserDTO
    {
        /// <summary>
        /// Mapped as a single object here, whereas Template.categories holds a list of the same
        /// type, so the JSON must carry an object at root level and an array inside templates.
        /// </summary>
        [JsonProperty]
        public Categories categories { get; set; }
        [JsonProperty]
        public Connections connections { get; set; }
        [JsonProperty]
        public SharedTemplates sharedTemplates { get; set; }
        [JsonProperty]
        public Templates templates { get; set; }
        [JsonProperty]
        public UserInfo userInfo { get; set; }


        public class Categories
        {
            [JsonProperty]
            public string name { get; set; }
        }

        public class Connections
        {
            [JsonProperty]
            public string email { get; set; }
            [JsonProperty]
            public string name { get; set; }
        }

        public class SharedBy
        {
            [JsonProperty]
            public string email { get; set; }
            [JsonProperty]
            public string name { get; set; }
        }

        /// <summary>
        /// Integer and bool members default to 0 and false when their keys are absent, so a missing
        /// value cannot be told apart from an explicit zero or false.
        /// </summary>
        public class ConfigurationItem
        {
            [JsonProperty]
            public int cardType { get; set; }
            [JsonProperty]
            public int dataModelProtocol { get; set; }
            /// <summary>
            /// Typed as object, so Json.NET keeps whatever the JSON holds: a primitive for a
            /// string, number or bool, a JObject or JArray for nested structures, or null.
            /// </summary>
            [JsonProperty]
            public object hiveCode { get; set; }
            [JsonProperty]
            public bool selected { get; set; }
        }

        public class Properties
        {
            /// <summary>
            /// Left null rather than empty when the key is missing, so callers iterating this list
            /// or references must check for null first.
            /// </summary>
            [JsonProperty]
            public List<ConfigurationItem> configurationItems { get; set; }
            [JsonProperty]
            public bool isBLEEnabled { get; set; }
            [JsonProperty]
            public bool isMifareDesfireEnabled { get; set; }
            [JsonProperty]
            public int priority { get; set; }
            [JsonProperty]
            public List<string> references { get; set; }
            [JsonProperty]
            public string androidEnhancedTapRangeValue { get; set; }
            [JsonProperty]
            public string appSpecificRange { get; set; }
            [JsonProperty]
            public string iOSBackgroundEnhancedTapRangeValue { get; set; }
            [JsonProperty]
            public string iOSForegroundEnhancedTapRangeValue { get; set; }
            [JsonProperty]
            public bool isAppSpecificRangeEnabled { get; set; }
            [JsonProperty]
            public bool isEnhancedTapInEnabled { get; set; }
            [JsonProperty]
            public bool isSeamlessAccessEnabled { get; set; }
            [JsonProperty]
            public bool isTapInEnabled { get; set; }
            [JsonProperty]
            public bool isTwistAndGoEnabled { get; set; }
            [JsonProperty]
            public string seamlessAccessRangeValue { get; set; }
            [JsonProperty]
            public string tapInRangeValue { get; set; }
            [JsonProperty]
            public string transmitPowerValue { get; set; }
            [JsonProperty]
            public string twistAndGoRangeValue { get; set; }
            [JsonProperty]
            public string uuidBase { get; set; }
            [JsonProperty]
            public int color { get; set; }
            [JsonProperty]
            public bool isSeosAVDistinct { get; set; }
            [JsonProperty]
            public string rawEndReport { get; set; }
            [JsonProperty]
            public string rawMediaAccepted { get; set; }
            [JsonProperty]
            public string rawSeosEndReport { get; set; }
            [JsonProperty]
            public string rawSeosMediaAccepted { get; set; }
            [JsonProperty]
            public bool isEnabled { get; set; }
            [JsonProperty]
            public string raw { get; set; }
            [JsonProperty]
            public bool isOSDPEnabled { get; set; }
            [JsonProperty]
            public string rawOSDP { get; set; }
            [JsonProperty]
            public int output { get; set; }
        }

        public class ConfigItem
        {
            [JsonProperty]
            public string description { get; set; }
            [JsonProperty]
            public string id { get; set; }
            [JsonProperty]
            public Properties properties { get; set; }
        }

        public class CreatedBy
        {
            [JsonProperty]
            public string email { get; set; }
            [JsonProperty]
            public string name { get; set; }
        }
        /// <summary>
        /// Template and Templates declare the same members. SharedTemplates nests a Template while
        /// the root holds a Templates directly, so a change to one shape needs the same change in
        /// the other to keep shared and owned templates parsing alike.
        /// </summary>
        public class Template
        {
            [JsonProperty]
            public List<Categories> categories { get; set; }
            [JsonProperty]
            public List<ConfigItem> configItems { get; set; }
            [JsonProperty]
            public string coreBoardRev { get; set; }
            [JsonProperty]
            public CreatedBy createdBy { get; set; }
            /// <summary>
            /// Json.NET parses ISO 8601 date strings into DateTime by default, and an absent key
            /// leaves DateTime.MinValue.
            /// </summary>
            [JsonProperty]
            public DateTime dateCreated { get; set; }
            [JsonProperty]
            public string title { get; set; }
            [JsonProperty]
            public int version { get; set; }
        }

        /// <summary>
        /// Pairs one template with the user who shared it, and the root holds one instance of it
        /// rather than a list.
        /// </summary>
        public class SharedTemplates
        {
            [JsonProperty]
            public SharedBy sharedBy { get; set; }
            [JsonProperty]
            public Template template { get; set; }
        }

        public class Templates
        {
            [JsonProperty]
            public List<Categories> categories { get; set; }
            [JsonProperty]
            public List<ConfigItem> configItems { get; set; }
            [JsonProperty]
            public string coreBoardRev { get; set; }
            [JsonProperty]
            public CreatedBy createdBy { get; set; }
            [JsonProperty]
            public DateTime dateCreated { get; set; }
            [JsonProperty]
            public string title { get; set; }
            [JsonProperty]
            public int version { get; set; }
        }

        public class UserInfo
        {
            /// <summary>
            /// The value is read and written through EmailConverter rather than default handling,
            /// so the JSON form of this field depends on that converter.
            /// </summary>
            [JsonProperty]
            [JsonConverter(typeof(EmailConverter))]
            public Email email { get; set; }
            [JsonProperty]
            public string name { get; set; }
        }
    }
}
