namespace Quaneno.Audio.Properties {

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.Audio.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string.
        /// </summary>
        internal static string QSoundReport {
            get {
                return ResourceManager.GetString("QSoundReport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string test {
            get {
                return ResourceManager.GetString("test", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_Audio_Encode_EncodingResultCode_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Audio_Encode_EncodingResultCode_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_Audio_Encode_EncodingResultCode_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Audio_Encode_EncodingResultCode_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_Audio_Encode_EncodingResultCode_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Audio_Encode_EncodingResultCode_Message_zh_TW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_Audio_Telrevan_Property_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Audio_Telrevan_Property_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_Audio_Telrevan_Property_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Audio_Telrevan_Property_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_Audio_Telrevan_Property_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Audio_Telrevan_Property_Message_zh_TW", resourceCulture);
            }
        }
    }
}
