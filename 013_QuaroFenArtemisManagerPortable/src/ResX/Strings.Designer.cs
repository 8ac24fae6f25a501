namespace QuaroFen.ArtemisManager.Portable.ResX {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaroFen.ArtemisManager.Portable.ResX.Strings", typeof(Strings).GetTypeInfo().Assembly);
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
        ///   Looks up a localized string similar to Apply.
        /// </summary>
        internal static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AppNotWorking.
        /// </summary>
        internal static string AppNotWorking {
            get {
                return ResourceManager.GetString("AppNotWorking", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AuthorizationFailed.
        /// </summary>
        internal static string AuthorizationFailed {
            get {
                return ResourceManager.GetString("AuthorizationFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to GettingDCIDDetails.
        /// </summary>
        internal static string GettingDCIDDetails {
            get {
                return ResourceManager.GetString("GettingDCIDDetails", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to InvalidMicroServiceHost.
        /// </summary>
        internal static string InvalidMicroServiceHost {
            get {
                return ResourceManager.GetString("InvalidMicroServiceHost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Network_is_unavailable.
        /// </summary>
        internal static string Network_is_unavailable {
            get {
                return ResourceManager.GetString("Network_is_unavailable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to NotAbleToReachBackEnd.
        /// </summary>
        internal static string NotAbleToReachBackEnd {
            get {
                return ResourceManager.GetString("NotAbleToReachBackEnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to SelectDCID.
        /// </summary>
        internal static string SelectDCID {
            get {
                return ResourceManager.GetString("SelectDCID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to UnexpectedBackendError.
        /// </summary>
        internal static string UnexpectedBackendError {
            get {
                return ResourceManager.GetString("UnexpectedBackendError", resourceCulture);
            }
        }
    }
}
