namespace Quaneno.MIDIConverter.Properties {
    
    
    /// <summary>
    /// Reads the message texts of the converter's error codes, one language document a culture.
    /// </summary>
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.MIDIConverter.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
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
        
        internal static string Quaneno_MIDIConverter_ErrorCode_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_MIDIConverter_ErrorCode_Message_en_US", resourceCulture);
            }
        }
        
        internal static string Quaneno_MIDIConverter_ErrorCode_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_MIDIConverter_ErrorCode_Message_zh_CN", resourceCulture);
            }
        }
        
        internal static string Quaneno_MIDIConverter_ErrorCode_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_MIDIConverter_ErrorCode_Message_zh_TW", resourceCulture);
            }
        }
    }
}
