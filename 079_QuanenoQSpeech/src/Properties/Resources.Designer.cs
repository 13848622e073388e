namespace Quaneno.QSpeech.Properties {

    /// <summary>
    ///   The GUI's resources: the language documents of its menus, columns and modes, read by
    ///   GuiFactory.GetResourcesString, and the images and history that it looks up by name.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Quaneno.QSpeech.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Quaneno_Bin_Core_Options_SwitchType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Bin_Core_Options_SwitchType_Message_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_Bin_Core_Options_SwitchType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Bin_Core_Options_SwitchType_Message_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_Bin_Core_Options_SwitchType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Bin_Core_Options_SwitchType_Message_zh_TW", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_ActionModeType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_ActionModeType_Message_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_ActionModeType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_ActionModeType_Message_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_ActionModeType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_ActionModeType_Message_zh_TW", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_ColumnType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_ColumnType_Message_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_ColumnType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_ColumnType_Message_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_ColumnType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_ColumnType_Message_zh_TW", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_MenuItemType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_MenuItemType_Message_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_MenuItemType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_MenuItemType_Message_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_MenuItemType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_MenuItemType_Message_zh_TW", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_MenuItemType_ToolBarToolTip_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_MenuItemType_ToolBarToolTip_Message_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_MenuItemType_ToolBarToolTip_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_MenuItemType_ToolBarToolTip_Message_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_MenuItemType_ToolBarToolTip_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_MenuItemType_ToolBarToolTip_Message_zh_TW", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_MenuItemType_ToolTip_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_MenuItemType_ToolTip_Message_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_MenuItemType_ToolTip_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_MenuItemType_ToolTip_Message_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_MenuItemType_ToolTip_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_MenuItemType_ToolTip_Message_zh_TW", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_RadixType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_RadixType_Message_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_RadixType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_RadixType_Message_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_RadixType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_RadixType_Message_zh_TW", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_Ui_Language_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_Ui_Language_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_Ui_Language_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_Ui_Language_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_QSpeech_Core_Ui_Language_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QSpeech_Core_Ui_Language_zh_TW", resourceCulture);
            }
        }
    }
}
