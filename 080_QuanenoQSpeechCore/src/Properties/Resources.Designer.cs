namespace Quaneno.QSpeech.Core.Properties {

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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.QSpeech.Core.Properties.Resources", typeof(Resources).Assembly);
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
        internal static string IxbeZoASMTemplate {
            get {
                return ResourceManager.GetString("IxbeZoASMTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string NY3LADemoFile {
            get {
                return ResourceManager.GetString("NY3LADemoFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string NY4ABQCTemplate {
            get {
                return ResourceManager.GetString("NY4ABQCTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string NY4BBQCTemplate {
            get {
                return ResourceManager.GetString("NY4BBQCTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_Bin_Core_Options_StepTableType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Bin_Core_Options_StepTableType_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_Bin_Core_Options_StepTableType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Bin_Core_Options_StepTableType_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_Bin_Core_Options_StepTableType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Bin_Core_Options_StepTableType_Message_zh_TW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_QSpeech_Core_Collection_ErrorCode_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_Collection_ErrorCode_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_QSpeech_Core_Collection_ErrorCode_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_Collection_ErrorCode_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_QSpeech_Core_Collection_ErrorCode_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_Collection_ErrorCode_Message_zh_TW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_QSpeech_Core_ItemTyp_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_ItemTyp_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_QSpeech_Core_ItemTyp_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_ItemTyp_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Quaneno_QSpeech_Core_ItemTyp_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_ItemTyp_Message_zh_TW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Kernel_IxbeZo {
            get {
                object obj = ResourceManager.GetObject("Kernel_IxbeZo", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] NY3C_Mute_Section_EvData {
            get {
                object obj = ResourceManager.GetObject("NY3C_Mute_Section_EvData", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] NY3C_Mute_Section_OtpData {
            get {
                object obj = ResourceManager.GetObject("NY3C_Mute_Section_OtpData", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] NY3D_Mute_Section_EvData {
            get {
                object obj = ResourceManager.GetObject("NY3D_Mute_Section_EvData", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] NY3D_Mute_Section_OtpData {
            get {
                object obj = ResourceManager.GetObject("NY3D_Mute_Section_OtpData", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
