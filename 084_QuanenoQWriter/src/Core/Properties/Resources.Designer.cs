namespace Quaneno.QWriter.Core.Properties {
    /// <summary>
    ///   查詢本地化的字串等的強類型資源類別。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 类由工具 (如 ResGen 或 Visual Studio) 自动生成。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // (以 /str 作為命令選項)，或重建 Visual Studio 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        ///   建構函式被設為私用，這樣其他類別才不能將此類別具現化。
        /// </summary>
        internal Resources() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取資源執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.QWriter.Core.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象是使用這個強型別的資源類別進行的所有資源查閱。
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
        
        internal static string WriterMessage_en_US {
            get {
                return ResourceManager.GetString("WriterMessage_en_US", resourceCulture);
            }
        }
        
        internal static string WriterMessage_zh_CN {
            get {
                return ResourceManager.GetString("WriterMessage_zh_CN", resourceCulture);
            }
        }
        
        internal static string WriterMessage_zh_TW {
            get {
                return ResourceManager.GetString("WriterMessage_zh_TW", resourceCulture);
            }
        }
    }
}
