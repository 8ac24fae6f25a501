/*
 * Maps a template record to and from JSON with Newtonsoft.Json. TemplateDTO holds the template's
 * fields, and Category holds one id and name pair for each entry in its categories list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace QuaroFen.ArtemisManager.Portable.Models.AWS
{
    /// <summary>
    /// Opt-in serialization reads and writes only members marked JsonProperty, so any new property
    /// needs that attribute to reach the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TemplateDTO
    {
        List<Category> _categories;
        [JsonProperty]
        
        public List<Category> categories { get => _categories; set => _categories = value; }

        List<UserDTO.ConfigItem> _configItems;

        [JsonProperty]
        public List<UserDTO.ConfigItem> configItems { get => _configItems; set => _configItems = value; }

        string _coreBoardRev;

        [JsonProperty]
        public string coreBoardRev { get => _coreBoardRev; set => _coreBoardRev = value; }

        UserDTO.CreatedBy _createdBy;

        [JsonProperty]
        public UserDTO.CreatedBy createdBy { get => _createdBy; set => _createdBy = value; }

        /// <summary>
        /// Stays DateTime.MinValue when the JSON has no dateCreated, just as version stays zero and
        /// both lists stay null.
        /// </summary>
        DateTime _dateCreated;

        [JsonProperty]
        public DateTime dateCreated { get => _dateCreated; set => _dateCreated = value; }

        string _title;

        [JsonProperty]
        public string title { get => _title; set => _title = value; }

        int _version;

        [JsonProperty]
        public int version { get => _version; set => _version = value; }
    }

    /// <summary>
    /// Has no JsonObject attribute, so Newtonsoft's default maps both public properties by their
    /// names.
    /// </summary>
    public class Category
    {
        string _id;
        public string id { get => _id; set => _id = value; }

        string _name;
        public string name { get => _name; set => _name = value; }
    }
}
