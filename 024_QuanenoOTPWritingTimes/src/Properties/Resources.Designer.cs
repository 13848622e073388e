namespace Quaneno.OTP_Writing_Times.Properties {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.OTP_Writing_Times.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_ColumnType_Message_en_US.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_ColumnType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_ColumnType_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_ColumnType_Message_zh_CN.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_ColumnType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_ColumnType_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_ColumnType_Message_zh_TW.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_ColumnType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_ColumnType_Message_zh_TW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_en_US.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_zh_CN.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_zh_TW.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_zh_TW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_MenuItemType_Message_en_US.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_MenuItemType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_MenuItemType_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_MenuItemType_Message_zh_CN.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_MenuItemType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_MenuItemType_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_MenuItemType_Message_zh_TW.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_MenuItemType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_MenuItemType_Message_zh_TW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_en_US.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_zh_CN.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_zh_TW.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_zh_TW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_en_US.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_zh_CN.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_zh_TW.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_zh_TW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Ui_Language_en_US.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Ui_Language_en_US {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Ui_Language_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Ui_Language_zh_CN.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Ui_Language_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Ui_Language_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string of the language document Quaneno_OTPWritingTimes_Ui_Language_zh_TW.
        /// </summary>
        internal static string Quaneno_OTPWritingTimes_Ui_Language_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_OTPWritingTimes_Ui_Language_zh_TW", resourceCulture);
            }
        }
    }
}
