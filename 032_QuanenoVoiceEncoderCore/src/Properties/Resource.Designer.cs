namespace Quaneno.VoiceEncoder.Core.Properties {
    /// <summary>
    ///   一個強類型的資源類別，用以查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 類別透過 ResGen 或 Visual Studio 這類的工具自動產生的。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // (以 /str 選項)，或重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.VoiceEncoder.Core.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用此強類型資源類別，為所有資源查閱
        ///   覆寫目前執行緒的 CurrentUICulture 屬性。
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
        
        internal static string Quaneno_VoiceEncoder_Core_BuildStatusTypes_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_BuildStatusTypes_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_BuildStatusTypes_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_BuildStatusTypes_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_BuildStatusTypes_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_BuildStatusTypes_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_ChipSeries_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_ChipSeries_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_ChipSeries_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_ChipSeries_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_ChipSeries_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_ChipSeries_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_Collection_ErrorCode_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_Collection_ErrorCode_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_Collection_ErrorCode_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_Collection_ErrorCode_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_Collection_ErrorCode_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_Collection_ErrorCode_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_ExportTypes_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_ExportTypes_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_ExportTypes_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_ExportTypes_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_ExportTypes_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_ExportTypes_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_ItemType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_ItemType_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_ItemType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_ItemType_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_ItemType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_ItemType_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_StatusType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_StatusType_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_StatusType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_StatusType_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_VoiceEncoder_Core_StatusType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_VoiceEncoder_Core_StatusType_Message_zh_TW", resourceCulture);
            }
        }
    }
}
