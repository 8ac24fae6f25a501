namespace QuaroFen.ArtemisManager.Portable.ResX {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaroFen.ArtemisManager.Portable.ResX.AppResources", typeof(AppResources).GetTypeInfo().Assembly);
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
        ///   Looks up a localized string similar to AppStoreUrl.
        /// </summary>
        internal static string AppStoreUrl {
            get {
                return ResourceManager.GetString("AppStoreUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DefaultUuid.
        /// </summary>
        internal static string DefaultUuid {
            get {
                return ResourceManager.GetString("DefaultUuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GooglePlayUrl.
        /// </summary>
        internal static string GooglePlayUrl {
            get {
                return ResourceManager.GetString("GooglePlayUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IosAppUrl.
        /// </summary>
        internal static string IosAppUrl {
            get {
                return ResourceManager.GetString("IosAppUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to KeyConfigurationProgressTitle.
        /// </summary>
        internal static string KeyConfigurationProgressTitle() {
            return ResourceManager.GetString("KeyConfigurationProgressTitle", resourceCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoogleWalletAID.
        /// </summary>
        internal static string GoogleWalletAID() {
            return ResourceManager.GetString("GoogleWalletAID", resourceCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to readerTypeText.
        /// </summary>
        internal static string readerTypeText {
            get {
                return ResourceManager.GetString("readerTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to softCahrgingProfile.
        /// </summary>
        internal static string softCahrgingProfile {
            get {
                return ResourceManager.GetString("softCahrgingProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to keypadOptionText.
        /// </summary>
        internal static string keypadOptionText {
            get {
                return ResourceManager.GetString("keypadOptionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Texts put into composed messages.
        /// </summary>
        internal static class ResXPlaceHolders {
            
            /// <summary>
            ///   Looks up a localized string similar to WAS_notSelected.
            /// </summary>
            internal static string WAS_notSelected {
                get {
                    return ResourceManager.GetString("WAS_notSelected", resourceCulture);
                }
            }
            
            /// <summary>
            ///   Looks up a localized string similar to eCP_device_message.
            /// </summary>
            internal static string eCP_device_message {
                get {
                    return ResourceManager.GetString("eCP_device_message", resourceCulture);
                }
            }
            
            /// <summary>
            ///   Looks up a localized string similar to nodevice_status.
            /// </summary>
            internal static string nodevice_status {
                get {
                    return ResourceManager.GetString("nodevice_status", resourceCulture);
                }
            }
        }
    }
}
