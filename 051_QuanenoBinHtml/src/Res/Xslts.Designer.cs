namespace Quaneno.Bin.Html.Res {
    /// <summary>
    ///   用於查詢當地語系化字串等...的強類型資源類別。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 的工具來建立。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // (以 Visual Studio 為例，請使用 /str 選項執行) 都可以重新建立
    // 這個類別。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Xslts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Xslts() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.Bin.Html.Res.Xslts", typeof(Xslts).Assembly);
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
        
        /// <summary>
        ///   The stylesheet of the report, with the raw values.
        /// </summary>
        internal static string CMT {
            get {
                return ResourceManager.GetString("CMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The stylesheet of the report, without the raw values (check lists).
        /// </summary>
        internal static string CmtNoRaw {
            get {
                return ResourceManager.GetString("CmtNoRaw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The stylesheet of a rolling code settings file.
        /// </summary>
        internal static string Rcs {
            get {
                return ResourceManager.GetString("Rcs", resourceCulture);
            }
        }
    }
}
