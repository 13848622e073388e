namespace Quaneno.NorriTec.Settings {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class ToolStrips : global::System.Configuration.ApplicationSettingsBase {
        
        private static ToolStrips defaultInstance = ((ToolStrips)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ToolStrips())));
        
        public static ToolStrips Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3, 0")]
        public global::System.Drawing.Point FileToolStripLocation {
            get {
                return ((global::System.Drawing.Point)(this["FileToolStripLocation"]));
            }
            set {
                this["FileToolStripLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("toolStripContainer.Top")]
        public string FileToolStripParent {
            get {
                return ((string)(this["FileToolStripParent"]));
            }
            set {
                this["FileToolStripParent"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("190, 0")]
        public global::System.Drawing.Point FunctionToolStripLocation {
            get {
                return ((global::System.Drawing.Point)(this["FunctionToolStripLocation"]));
            }
            set {
                this["FunctionToolStripLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("toolStripContainer.Top")]
        public string FunctionToolStripParent {
            get {
                return ((string)(this["FunctionToolStripParent"]));
            }
            set {
                this["FunctionToolStripParent"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3, 0")]
        public global::System.Drawing.Point SelectInfoLocation {
            get {
                return ((global::System.Drawing.Point)(this["SelectInfoLocation"]));
            }
            set {
                this["SelectInfoLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("toolStripContainer.Bottom")]
        public string SelectInfoParent {
            get {
                return ((string)(this["SelectInfoParent"]));
            }
            set {
                this["SelectInfoParent"] = value;
            }
        }
    }
}
