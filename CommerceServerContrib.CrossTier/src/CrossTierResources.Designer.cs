namespace CommerceServerContrib.CrossTier {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CrossTierResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CrossTierResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CommerceServerContrib.CrossTier.CrossTierResources", typeof(CrossTierResources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CommerceServerContrib.
        /// </summary>
        internal static string EventSource_Default {
            get {
                return ResourceManager.GetString("EventSource_Default", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CommerceServerContrib Request Templates.
        /// </summary>
        internal static string EventSource_RequestTemplateFramework {
            get {
                return ResourceManager.GetString("EventSource_RequestTemplateFramework", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CommerceServerContrib Sequence Components.
        /// </summary>
        internal static string EventSource_SequenceComponents {
            get {
                return ResourceManager.GetString("EventSource_SequenceComponents", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CommerceServerContrib Client Framework.
        /// </summary>
        internal static string EventSource_ClientFramework {
            get {
                return ResourceManager.GetString("EventSource_ClientFramework", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CommerceServerContrib Cross Tier.
        /// </summary>
        internal static string EventSource_CrossTierCustom {
            get {
                return ResourceManager.GetString("EventSource_CrossTierCustom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CommerceServerContrib Application Tier.
        /// </summary>
        internal static string EventSource_ApplicationTierCustom {
            get {
                return ResourceManager.GetString("EventSource_ApplicationTierCustom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CommerceServerContrib Presentation Tier.
        /// </summary>
        internal static string EventSource_PresentationTierCustom {
            get {
                return ResourceManager.GetString("EventSource_PresentationTierCustom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A Commerce operation failed..
        /// </summary>
        internal static string LogOperationResponseInformation {
            get {
                return ResourceManager.GetString("LogOperationResponseInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An exception of type {0} occurred..
        /// </summary>
        internal static string LogExceptionInformation {
            get {
                return ResourceManager.GetString("LogExceptionInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exception data:.
        /// </summary>
        internal static string LogExceptionData {
            get {
                return ResourceManager.GetString("LogExceptionData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to   {0} = {1}.
        /// </summary>
        internal static string LogExceptionDataLine {
            get {
                return ResourceManager.GetString("LogExceptionDataLine", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Channel: {0}, event id: {1}.
        /// </summary>
        internal static string LogCommerceLiveExceptionInformation {
            get {
                return ResourceManager.GetString("LogCommerceLiveExceptionInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Process: {0} ({1}), authenticated: {2}, authentication type: {3}, identity: {4}.
        /// </summary>
        internal static string LogProcessInformation {
            get {
                return ResourceManager.GetString("LogProcessInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Thread: {0} ({1}), authenticated: {2}, authentication type: {3}, identity: {4}.
        /// </summary>
        internal static string LogThreadInformation {
            get {
                return ResourceManager.GetString("LogThreadInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Application domain: {0}, machine: {1}, virtual path: {2}, physical path: {3}.
        /// </summary>
        internal static string LogApplicationInformation {
            get {
                return ResourceManager.GetString("LogApplicationInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Request: {0}, path: {1}, host address: {2}, authenticated: {3}, authentication type: {4}, user: {5}.
        /// </summary>
        internal static string LogRequestInformation {
            get {
                return ResourceManager.GetString("LogRequestInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The type '{0}' named in the unity configuration does not exist..
        /// </summary>
        internal static string ErrorUnitySuppliedTypeDoesNotExist_Type {
            get {
                return ResourceManager.GetString("ErrorUnitySuppliedTypeDoesNotExist_Type", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The {1} value '{0}' requires the {2} attribute..
        /// </summary>
        internal static string ErrorPageNotProvided_Value_Attrib1_Attrib2 {
            get {
                return ResourceManager.GetString("ErrorPageNotProvided_Value_Attrib1_Attrib2", resourceCulture);
            }
        }
    }
}
