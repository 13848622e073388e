/*
 * Typed accessors over the ApplicationSettingsBase indexer, one per user-scoped setting. Each
 * getter casts the stored object to its property type, and each setter writes it back under the
 * same key. The key must equal the property name. The string in each DefaultSettingValue attribute
 * is converted to the property type when the store has no value. Changes are kept only after the
 * base class's Save is called.
 */
namespace Quaneno.QFan.Wpf.Properties
{
    /// <summary>
    /// User settings of Q-Fan, kept by the .NET settings store (user.config); the values below are
    /// the defaults of a fresh store. Read through ApplicationSetting.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so reads and writes through Default are thread-safe; all
        /// code shares this one instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProjectDirectory
        {
            // The key string must match the property name, or the indexer throws
            // SettingsPropertyNotFoundException.
            get => ((string)(this["ProjectDirectory"]));
            set => this["ProjectDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ImportDirectory
        {
            get => ((string)(this["ImportDirectory"]));
            set => this["ImportDirectory"] = value;
        }

        /// <summary>
        /// A fresh store gives the string "Rom64k"; any check against chip names must match it
        /// exactly.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Rom64k")]
        public string DefaultChip
        {
            get => ((string)(this["DefaultChip"]));
            set => this["DefaultChip"] = value;
        }

        /// <summary>
        /// The default "False" is converted to the bool false; the same happens for FontBold and
        /// FontItalic.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SingleColor
        {
            get => ((bool)(this["SingleColor"]));
            set => this["SingleColor"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3500")]
        public int RPM
        {
            // The default "3500" becomes the int 3500, so the unboxing cast to int works.
            get => ((int)(this["RPM"]));
            set => this["RPM"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Full")]
        public string ColorMode
        {
            get => ((string)(this["ColorMode"]));
            set => this["ColorMode"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("131")]
        public int Threshold
        {
            // Stored as an int with default 131.
            get => ((int)(this["Threshold"]));
            set => this["Threshold"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TextFont
        {
            get => ((string)(this["TextFont"]));
            set => this["TextFont"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public int FontSize
        {
            // The default "12" becomes the int 12.
            get => ((int)(this["FontSize"]));
            set => this["FontSize"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FontBold
        {
            get => ((bool)(this["FontBold"]));
            set => this["FontBold"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FontItalic
        {
            get => ((bool)(this["FontItalic"]));
            set => this["FontItalic"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFFFF")]
        public string FontColor
        {
            // Kept as text, not as a colour object; any reader must parse it.
            get => ((string)(this["FontColor"]));
            set => this["FontColor"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en_US")]
        public string Culture
        {
            // The default uses an underscore, "en_US", and any code that reads it must accept that
            // form.
            get => ((string)(this["Culture"]));
            set => this["Culture"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentFiles
        {
            // No default attribute, so on a fresh store this returns null and callers must create
            // the collection.
            get => ((global::System.Collections.Specialized.StringCollection)(this["RecentFiles"]));
            set => this["RecentFiles"] = value;
        }
    }
}
