namespace QuaroFen.ArtemisManager.Portable.ResX {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaroFen.ArtemisManager.Portable.ResX.Resource", typeof(Resource).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AreYouSure.
        /// </summary>
        internal static string AreYouSure {
            get {
                return ResourceManager.GetString("AreYouSure", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DeviceNotFriendly.
        /// </summary>
        internal static string DeviceNotFriendly {
            get {
                return ResourceManager.GetString("DeviceNotFriendly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ELITE_KEY_WITH_SERIALNUMBER_OR_AUTH.
        /// </summary>
        internal static string ELITE_KEY_WITH_SERIALNUMBER_OR_AUTH {
            get {
                return ResourceManager.GetString("ELITE_KEY_WITH_SERIALNUMBER_OR_AUTH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ELITE_KEY_WITH_SERIALNUMBER_OR_AUTH_IGNORED.
        /// </summary>
        internal static string ELITE_KEY_WITH_SERIALNUMBER_OR_AUTH_IGNORED {
            get {
                return ResourceManager.GetString("ELITE_KEY_WITH_SERIALNUMBER_OR_AUTH_IGNORED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ELITE_NOT_AVAILABLE_FOR_SNMP_KEYS.
        /// </summary>
        internal static string ELITE_NOT_AVAILABLE_FOR_SNMP_KEYS {
            get {
                return ResourceManager.GetString("ELITE_NOT_AVAILABLE_FOR_SNMP_KEYS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MOB_KEY_WITH_SERIALNUMBER.
        /// </summary>
        internal static string MOB_KEY_WITH_SERIALNUMBER {
            get {
                return ResourceManager.GetString("MOB_KEY_WITH_SERIALNUMBER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MOB_NOT_AVALAIBLE_FOR_SNMP_KEY.
        /// </summary>
        internal static string MOB_NOT_AVALAIBLE_FOR_SNMP_KEY {
            get {
                return ResourceManager.GetString("MOB_NOT_AVALAIBLE_FOR_SNMP_KEY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MOB_USAGE_WARNING_MESSAGE.
        /// </summary>
        internal static string MOB_USAGE_WARNING_MESSAGE {
            get {
                return ResourceManager.GetString("MOB_USAGE_WARNING_MESSAGE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MOB_USAGE_WARNING_MESSAGE_IGNORED.
        /// </summary>
        internal static string MOB_USAGE_WARNING_MESSAGE_IGNORED {
            get {
                return ResourceManager.GetString("MOB_USAGE_WARNING_MESSAGE_IGNORED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to SelectedKeyReferenceAlreadyExistsInTheList.
        /// </summary>
        internal static string SelectedKeyReferenceAlreadyExistsInTheList {
            get {
                return ResourceManager.GetString("SelectedKeyReferenceAlreadyExistsInTheList", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WARNING.
        /// </summary>
        internal static string WARNING {
            get {
                return ResourceManager.GetString("WARNING", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WarningNoKeyStoreOnDevice.
        /// </summary>
        internal static string WarningNoKeyStoreOnDevice {
            get {
                return ResourceManager.GetString("WarningNoKeyStoreOnDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WarningNoMobKeyStoreOnDevice.
        /// </summary>
        internal static string WarningNoMobKeyStoreOnDevice {
            get {
                return ResourceManager.GetString("WarningNoMobKeyStoreOnDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
