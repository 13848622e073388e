namespace Quaneno.TagGenerator.Properties {
    /// <summary>
    ///   カルチャなどを指定して文体を検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // またはアクセサーの追加や削除といった Visual Studio のようなツールを使用して
    // 自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.TagGenerator.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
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
        ///  &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;Tagcollection&gt;
        ///  &lt;Default&gt;
        ///    &lt;Tag Path=&quot;Quaneno.TagGenerator.Resources.Default.ST25TA02K.bin&quot; /&gt;
        ///    &lt;Tag Path=&quot;Quaneno.TagGenerator.Resources.Default.SLIX.bin&quot; /&gt;
        ///    &lt;Tag Path=&quot;Quaneno.TagGenerator.Resources.Default.SRIX4K.bin&quot; /&gt;
        ///    &lt;Tag Path=&quot;Quaneno.TagGenerator.Resources.Default.SRT512.bin&quot; /&gt;
        ///    &lt;Tag Path=&quot;Quaneno.TagGenerator.Resources.Default.I_CODE1.bin&quot; /&gt;
        ///    &lt;Tag Path=&quot;Quaneno.TagGenerator.Resources.Default.GFS-162329.bin&quot; /&gt;
        ///    &lt;Tag Path=&quot;Quaneno.TagGenerator.Resources.Default.GFS-162330.bin&quot; /&gt;
        ///    &lt;Tag Path=&quot;Quaneno.TagGenerator.Resources.Default.GFS-162331.bin&quot; /&gt;
        ///    &lt;Tag Path=&quot;Quaneno.TagGenerator.Resources.Default.GFS-162332.bin&quot; /&gt;
        ///    &lt;Tag Path=&quot;Quaneno.Ta [残りの文字列は切り詰められました]&quot;; に類似して見つかるも? のを返します。
        /// </summary>
        internal static string Tags {
            get {
                return ResourceManager.GetString("Tags", resourceCulture);
            }
        }
        
        internal static string VID {
            get {
                return ResourceManager.GetString("VID", resourceCulture);
            }
        }
    }
}
