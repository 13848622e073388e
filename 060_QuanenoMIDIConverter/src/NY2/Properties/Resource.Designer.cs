namespace Quaneno.MIDIConverter.NY2.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.MIDIConverter.NY2.Properties.Resource", typeof(Resource).Assembly);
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
        
        internal static string Quaneno_QMelody_Encode_MessageCode_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QMelody_Encode_MessageCode_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_QMelody_Encode_MessageCode_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QMelody_Encode_MessageCode_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_QMelody_Encode_MessageCode_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QMelody_Encode_MessageCode_Message_zh_TW", resourceCulture);
            }
        }
        
        internal static string Quaneno_QMelody_Encode_WarningCode_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_QMelody_Encode_WarningCode_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_QMelody_Encode_WarningCode_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_QMelody_Encode_WarningCode_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_QMelody_Encode_WarningCode_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_QMelody_Encode_WarningCode_Message_zh_TW", resourceCulture);
            }
        }
    }
}
