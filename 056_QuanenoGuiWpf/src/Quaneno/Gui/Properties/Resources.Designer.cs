namespace Quaneno.Gui.Properties {
    /// <summary>
    ///   用於查詢當地語系化字串等的強類型資源類別。
    /// </summary>
    // 這個類別是自動產生的，是藉由 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 的工具。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // (以 /str 作為命令提示字元引數)，或重建您的 VS 專案。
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
        ///   傳回這個類別使用的快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.Gui.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象是
        ///   使用這個強類型資源類別的所有資源查閱。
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
        
        internal static System.IO.UnmanagedMemoryStream Clear {
            get {
                return ResourceManager.GetStream("Clear", resourceCulture);
            }
        }
        
        internal static string Client {
            get {
                return ResourceManager.GetString("Client", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream Close {
            get {
                return ResourceManager.GetStream("Close", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream Copy {
            get {
                return ResourceManager.GetStream("Copy", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream Cut {
            get {
                return ResourceManager.GetStream("Cut", resourceCulture);
            }
        }
        
        internal static string history_schema {
            get {
                return ResourceManager.GetString("history_schema", resourceCulture);
            }
        }
        
        internal static string history_transform {
            get {
                return ResourceManager.GetString("history_transform", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream New {
            get {
                return ResourceManager.GetStream("New", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Ui_Language_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Ui_Language_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Ui_Language_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Ui_Language_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Ui_Language_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Ui_Language_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Ui_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Ui_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Ui_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Ui_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Ui_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Ui_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_CommandType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_CommandType_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_CommandType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_CommandType_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_CommandType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_CommandType_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_CommandType_ToolBarToolTip_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_CommandType_ToolBarToolTip_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_CommandType_ToolBarToolTip_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_CommandType_ToolBarToolTip_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_CommandType_ToolBarToolTip_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_CommandType_ToolBarToolTip_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_CommandType_ToolTip_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_CommandType_ToolTip_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_CommandType_ToolTip_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_CommandType_ToolTip_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_CommandType_ToolTip_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_CommandType_ToolTip_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_ErrorCode_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_ErrorCode_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_ErrorCode_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_ErrorCode_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_ErrorCode_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_ErrorCode_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_HexEditor_Ui_Language_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_HexEditor_Ui_Language_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_HexEditor_Ui_Language_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_HexEditor_Ui_Language_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_HexEditor_Ui_Language_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_HexEditor_Ui_Language_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_HexEditorClearForm_Ui_Language_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_HexEditorClearForm_Ui_Language_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_HexEditorClearForm_Ui_Language_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_HexEditorClearForm_Ui_Language_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_HexEditorClearForm_Ui_Language_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_HexEditorClearForm_Ui_Language_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_HexEditorPaddingForm_Ui_Language_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_HexEditorPaddingForm_Ui_Language_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_HexEditorPaddingForm_Ui_Language_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_HexEditorPaddingForm_Ui_Language_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_HexEditorPaddingForm_Ui_Language_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_HexEditorPaddingForm_Ui_Language_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_ImportCsvFileWindow_Ui_Language_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_ImportCsvFileWindow_Ui_Language_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_ImportCsvFileWindow_Ui_Language_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_ImportCsvFileWindow_Ui_Language_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_Core_ImportCsvFileWindow_Ui_Language_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_Core_ImportCsvFileWindow_Ui_Language_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_EncodeAlgorithmMappingWindow_Ui_Language_en_US {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_EncodeAlgorithmMappingWindow_Ui_Language_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_EncodeAlgorithmMappingWindow_Ui_Language_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_EncodeAlgorithmMappingWindow_Ui_Language_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_Gui_Wpf_EncodeAlgorithmMappingWindow_Ui_Language_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_Gui_Wpf_EncodeAlgorithmMappingWindow_Ui_Language_zh_TW", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream Open {
            get {
                return ResourceManager.GetStream("Open", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream Padding {
            get {
                return ResourceManager.GetStream("Padding", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream Paste {
            get {
                return ResourceManager.GetStream("Paste", resourceCulture);
            }
        }
        
        internal static string PWM_Ui_Language_en_US {
            get {
                return ResourceManager.GetString("PWM_Ui_Language_en_US", resourceCulture);
            }
        }
        
        internal static string PWM_Ui_Language_zh_CN {
            get {
                return ResourceManager.GetString("PWM_Ui_Language_zh_CN", resourceCulture);
            }
        }
        
        internal static string PWM_Ui_Language_zh_TW {
            get {
                return ResourceManager.GetString("PWM_Ui_Language_zh_TW", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream Save {
            get {
                return ResourceManager.GetStream("Save", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream SaveAs {
            get {
                return ResourceManager.GetStream("SaveAs", resourceCulture);
            }
        }
    }
}
