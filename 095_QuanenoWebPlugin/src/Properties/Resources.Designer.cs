namespace Quaneno.Web.Plugin.Properties {
    /// <summary>
    ///   The resources of the web plug-in: its messages, one XML document per language.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.Web.Plugin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string WebMessage_en_US {
            get {
                return ResourceManager.GetString("WebMessage_en_US", resourceCulture);
            }
        }
        
        internal static string WebMessage_zh_CN {
            get {
                return ResourceManager.GetString("WebMessage_zh_CN", resourceCulture);
            }
        }
        
        internal static string WebMessage_zh_TW {
            get {
                return ResourceManager.GetString("WebMessage_zh_TW", resourceCulture);
            }
        }
    }
}
