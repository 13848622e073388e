namespace Quaneno.CALVAVO.Core.Properties {
    /// <summary>
    ///   一個用於尋找當地語系化字串等的強類型資源類別。
    /// </summary>
    // 這個類別是自動產生的，originally by StronglyTypedResourceBuilder
    // 類別是透過像 ResGen 或 Visual Studio 這類工具來重新產生。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // 以產生新的 Designer.cs 檔。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   傳回這個類別所使用的快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.CALVAVO.Core.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string Quaneno_CALVAVO_Core_ErrorCode_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_ErrorCode_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_ErrorCode_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_ErrorCode_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_ErrorCode_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_ErrorCode_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_ItemType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_ItemType_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_ItemType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_ItemType_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_ItemType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_ItemType_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_SectionType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_SectionType_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_SectionType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_SectionType_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_SectionType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_SectionType_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_UpdateType_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_UpdateType_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_UpdateType_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_UpdateType_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_CALVAVO_Core_UpdateType_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_UpdateType_Message_zh_TW", resourceCulture);
            }
        }
    }
}
