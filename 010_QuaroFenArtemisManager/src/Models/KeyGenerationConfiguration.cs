/*
 * Json.NET model for a key generation configuration document, rooted at KeyGenerationConfiguration
 * with override settings, a base configuration and metadata. The nested classes mirror the JSON
 * tree: the base configuration holds features and device admin, features hold credentials,
 * credentials hold media, and media holds one entry per credential family, usually a keyset
 * string, often with an ICEReference. Every nested object and list is created by its initializer
 * or constructor, so a new instance already has the whole tree and callers only fill in strings.
 * Seos entries decide at serialization time which reference fields to write, based on their
 * Keyset.
 */
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Models
{
    /// <summary>
    /// Opt-in means only the four members below that are marked JsonProperty get serialized; any
    /// member added later without the attribute is ignored.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class KeyGenerationConfiguration
    {
        /// <summary>
        /// Typed as object, so any JSON shape round-trips; when reading, Json.NET fills it with a
        /// JToken-based value rather than a typed model.
        /// </summary>
        [JsonProperty("overrideConfiguration")]
        public object OverrideConfiguration { get; set; }

        /// <summary>
        /// Defaults to false when unset or missing from the input.
        /// </summary>
        [JsonProperty("completeOverrideConfiguration")]
        public bool CompleteOverrideConfiguration { get; set; }

        /// <summary>
        /// Created eagerly so callers can write config.Features.Credentials.Media without null
        /// checks; an untouched instance still serializes the full object tree.
        /// </summary>
        [JsonProperty("baseConfiguration")]
        public BaseConfiguration config = new BaseConfiguration();

        [JsonProperty("metadata")]
        public Metadata metadata = new Metadata();

        public KeyGenerationConfiguration()
        {
        }

        /// <summary>
        /// The nested classes have no JsonObject attribute, so Json.NET's default opt-out rule
        /// applies: every public field and property is written, under the names given in the
        /// attributes.
        /// </summary>
        public class BaseConfiguration
        {
            [JsonProperty("schemaVersion")]
            public string SchemaVersion { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("features")]
            public Features Features = new Features();

            [JsonProperty("deviceAdmin")]
            public DeviceAdmin DeviceAdmin = new DeviceAdmin();

            public BaseConfiguration()
            {
            }
        }

        public class Metadata
        {
            [JsonProperty("deviceType")]
            public string DeviceType { get; set; }

            [JsonProperty("softwareVersion")]
            public string SoftwareVersion { get; set; }

            /// <summary>
            /// Parent is object-typed and written as null unless assigned; Comments below behaves
            /// the same way.
            /// </summary>
            [JsonProperty("parent")]
            public object Parent { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("comments")]
            public object Comments { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            /// <summary>
            /// Because this is an int, an unset customer id serializes as 0 rather than being left
            /// out.
            /// </summary>
            [JsonProperty("customerId")]
            public int CustomerId { get; set; }

            public Metadata()
            {
            }

        }

        public class Features
        {
            [JsonProperty("credentials")]
            public Credentials Credentials = new Credentials();

            public Features()
            {
            }
        }

        public class DeviceAdmin
        {
            /// <summary>
            /// Creates snmp in the constructor rather than through an initializer; either way a new
            /// DeviceAdmin never has a null snmp.
            /// </summary>
            public DeviceAdmin()
            {
                snmp = new Snmp();
            }

            [JsonProperty("snmp")]
            public Snmp snmp { get; set; }

            public class Snmp
            {
                [JsonProperty("keyset")]
                public string Keyset { get; set; }

                [JsonProperty("ICEReference")]
                public string ICEReference { get; set; }
                public Snmp()
                {
                }
            }

        }

        public class Credentials
        {
            [JsonProperty("media")]
            public Media Media = new Media();

            public Credentials()
            {
            }
        }

        /// <summary>
        /// Each credential family is pre-created, so media always serializes with all six keys,
        /// each holding a keyset that stays null until it is assigned.
        /// </summary>
        public class Media
        { 
            [JsonProperty("elbetoApp")]
            public ElbetoApp elbetoApp = new ElbetoApp();

            [JsonProperty("elbetoMifare")]
            public ElbetoMifare elbetoMifare = new ElbetoMifare();

            [JsonProperty("iclass")]
            public Iclass iclass = new Iclass();

            [JsonProperty("iclassLegacy")]
            public IclassLegacy iclassLegacy = new IclassLegacy();

            [JsonProperty("mifareMadPublic")]
            public MifareMadPublic mifareMadPublic = new MifareMadPublic();

            [JsonProperty("sio")]
            public Sio sio = new Sio();

            public Media()
            {
            }

            public class ElbetoApp
            {
                [JsonProperty("keyset")]
                public string Keyset {get; set;}
                public ElbetoApp()
                {
                }
            }

            public class ElbetoMifare
            {
                [JsonProperty("keyset")]
                public string Keyset {get; set;}
                public ElbetoMifare()
                {
                }
            }

            public class Iclass
            {
                [JsonProperty("keyset")]
                public string Keyset { get; set; }

                [JsonProperty("ICEReference")]
                public string ICEReference { get; set; }
                public Iclass()
                {
                }
            }

            public class IclassLegacy
            {
                [JsonProperty("keyset")]
                public string Keyset { get; set; }

                [JsonProperty("ICEReference")]
                public string ICEReference { get; set; }
                public IclassLegacy()
                {
                }
            }

            public class MifareMadPublic
            { 
                [JsonProperty("keyset")]
                public string Keyset {get; set;}
                public MifareMadPublic()
                {
                }
            }

            /// <summary>
            /// desfire, mifare and secureObject are single objects, while seos and seosAdmin are
            /// lists that start empty and serialize as [] until entries are added.
            /// </summary>
            public class Sio
            {
                [JsonProperty("desfire")]
                public Desfire desfire = new Desfire();

                [JsonProperty("mifare")]
                public Mifare mifare = new Mifare();

                [JsonProperty("secureObject")]
                public SecureObject secureObject = new SecureObject();

                [JsonProperty("seos")]
                public System.Collections.Generic.List<Seos> seos = new System.Collections.Generic.List<Seos>();

                [JsonProperty("seosAdmin")]
                public System.Collections.Generic.List<SeosAdmin> seosAdmin = new System.Collections.Generic.List<SeosAdmin>();

                public class Desfire
                {
                    [JsonProperty("keyset")]
                    public string Keyset { get; set; }

                    [JsonProperty("ICEReference")]
                    public string ICEReference { get; set; }
                    public Desfire()
                    {
                    }
                }

                public class Mifare
                {
                    [JsonProperty("keyset")]
                    public string Keyset { get; set; }

                    [JsonProperty("ICEReference")]
                    public string ICEReference { get; set; }
                    public Mifare()
                    {
                    }
                }

                /// <summary>
                /// license, privacy and signature are lists of keyset/ICEReference pairs that start
                /// empty.
                /// </summary>
                public class SecureObject
                {
                    [JsonProperty("license")]
                    public System.Collections.Generic.List<License> license = new System.Collections.Generic.List<License>();

                    [JsonProperty("privacy")]
                    public System.Collections.Generic.List<Privacy> privacy = new System.Collections.Generic.List<Privacy>();

                    [JsonProperty("signature")]
                    public System.Collections.Generic.List<Signature> signature = new System.Collections.Generic.List<Signature>();

                    public class License
                    {
                        [JsonProperty("keyset")]
                        public string Keyset { get; set; }

                        [JsonProperty("ICEReference")]
                        public string ICEReference { get; set; }
                        public License()
                        {
                        }
                    }

                    public class Privacy
                    {
                        [JsonProperty("keyset")]
                        public string Keyset { get; set; }

                        [JsonProperty("ICEReference")]
                        public string ICEReference { get; set; }
                        public Privacy()
                        {
                        }
                    }

                    public class Signature
                    {
                        [JsonProperty("keyset")]
                        public string Keyset { get; set; }

                        [JsonProperty("ICEReference")]
                        public string ICEReference { get; set; }
                        public Signature()
                        {
                        }
                    }
                }

                /// <summary>
                /// Unlike the other entries, Seos controls which reference fields appear: Json.NET
                /// calls each ShouldSerialize method before writing the matching property.
                /// </summary>
                public class Seos
                {
                    [JsonProperty("keyset")]
                    public string Keyset { get; set; }

                    [JsonProperty("ICEReference")]
                    public string ICEReference { get; set; }

                    [JsonProperty("EcpEliteReference")]
                    public string EcpEliteReference { get; set; }

                    /// <summary>
                    /// Omits EcpEliteReference when Keyset equals "Elite" or "EliteSoft", while a
                    /// Keyset of "ECP" keeps it. Keyset must be set first, because CompareTo is
                    /// called on it and a null Keyset throws during serialization.
                    /// </summary>
                    public bool ShouldSerializeEcpEliteReference()
                    {
                        if ((Keyset.CompareTo("Elite") == 0) || (Keyset.CompareTo("EliteSoft") == 0))
                            return false;

                        return true;
                    }

                    /// <summary>
                    /// Omits ICEReference only when Keyset is "ECP". For example, "Elite" writes
                    /// ICEReference but not EcpEliteReference, and any other keyset writes both.
                    /// </summary>
                    public bool ShouldSerializeICEReference()
                    {
                        if ((Keyset.CompareTo("ECP") == 0))
                            return false;

                        return true;
                    }
                }

                /// <summary>
                /// SeosAdmin has no ShouldSerialize methods, so both fields are always written, as
                /// null when unset under the default null handling.
                /// </summary>
                public class SeosAdmin
                {
                    [JsonProperty("keyset")]
                    public string Keyset { get; set; }

                    [JsonProperty("ICEReference")]
                    public string ICEReference { get; set; }
                }
            }
        }
    }
}
