/*
 * Wraps a shared configuration template with the user who shared it; only these two are
 * serialized.
 */
using QuaroFen.ArtemisManager.Portable.Models;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SharedTemplateInfo
    {
        //NOT serializable
        public string Id;

        /// <summary>
        /// This reads through to Template, so it throws when Template is null and shows whatever
        /// flags have been built on that template.
        /// </summary>
        public ConfigurationCategoryType ConfigurationCategory => Template.ConfigurationCategory;

        [JsonProperty]
        public ConfigurationTemplateInfo Template { get; set; }
        
        [JsonProperty]
        public UserInfo SharedBy { get; set; }



    }
}
