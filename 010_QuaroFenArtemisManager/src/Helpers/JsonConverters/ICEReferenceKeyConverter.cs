/*
 * Contract resolver that pins the JSON names of two KeyGenerationConfiguration properties to exact
 * casing, whatever casing the base resolver produced. All other properties pass through unchanged.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Helpers.JsonConverters
{
    public class ICEReferenceKeyConverter : DefaultContractResolver
    {
        /// <summary>
        /// One shared instance, so its contract cache is reused across serializations.
        /// </summary>
        public static readonly ICEReferenceKeyConverter Instance = new ICEReferenceKeyConverter();

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            // Only properties declared on that type are renamed, so for example "iceReference"
            // becomes "ICEReference".
            if (property.DeclaringType == typeof(KeyGenerationConfiguration))
            {
                if (property.PropertyName.Equals("ICEReference", StringComparison.OrdinalIgnoreCase))
                    property.PropertyName = "ICEReference";
                if (property.PropertyName.Equals("EcpEliteReference", StringComparison.OrdinalIgnoreCase))
                    property.PropertyName = "EcpEliteReference";
            }
            return property;
        }
    }
}
