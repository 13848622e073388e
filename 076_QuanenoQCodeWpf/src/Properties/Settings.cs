/*
 * Typed per-user settings built on ApplicationSettingsBase. Each property reads and writes the
 * base indexer under a key equal to its own name, and the base converts the stored text to the
 * property's type. A value falls back to its DefaultSettingValue text until a user value exists,
 * and a property without a default starts as null. All access goes through the one synchronized
 * Default instance, and changes stay in memory until Save is called on it.
 */
namespace Quaneno.QCode.Wpf.Properties
{
    /// <summary>
    /// User settings of the Q-Code editor, kept by the .NET settings store (user.config); the
    /// values below are the defaults of a fresh store. Read through ApplicationSetting.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the new instance so that reads and writes through it are locked and
        /// can come from more than one thread; it is built once, when the type is first used.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Returns the same instance every time, so a value set through Default is seen by every
        /// later reader in the process.
        /// </summary>
        public static Settings Default => defaultInstance;

        /// <summary>
        /// User scope makes the property writable at run time and stored per user; the empty
        /// default means an unsaved directory reads as "" rather than null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AudioFilterDirectory
        {
            // The key must equal the property name. The base looks properties up by name and
            // throws SettingsPropertyNotFoundException for an unknown key, so renaming the
            // property means changing the key with it.
            get => ((string)(this["AudioFilterDirectory"]));
            set => this["AudioFilterDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string EnvelopFileDirectory
        {
            // Saved values are found under this exact key text, so the property name and its key
            // must stay letter-for-letter the same.
            get => ((string)(this["EnvelopFileDirectory"]));
            set => this["EnvelopFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string InstrumentFileDirectory
        {
            // Like the other directory settings, an empty string until a value is saved; the cast
            // assumes the store holds a string.
            get => ((string)(this["InstrumentFileDirectory"]));
            set => this["InstrumentFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MdbFileDirectory
        {
            get => ((string)(this["MdbFileDirectory"]));
            set => this["MdbFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TouchKeyFileDirectory
        {
            get => ((string)(this["TouchKeyFileDirectory"]));
            set => this["TouchKeyFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SpiFileDirectory
        {
            get => ((string)(this["SpiFileDirectory"]));
            set => this["SpiFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string VRFileDirectory
        {
            get => ((string)(this["VRFileDirectory"]));
            set => this["VRFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MusicFileDirectory
        {
            get => ((string)(this["MusicFileDirectory"]));
            set => this["MusicFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QcFileDirectory
        {
            // Kept apart from QcExportDirectory below, so the folders for reading and for
            // exporting are remembered separately.
            get => ((string)(this["QcFileDirectory"]));
            set => this["QcFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QcExportDirectory
        {
            get => ((string)(this["QcExportDirectory"]));
            set => this["QcExportDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActionFileDirectory
        {
            get => ((string)(this["ActionFileDirectory"]));
            set => this["ActionFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string VoiceFileDirectory
        {
            get => ((string)(this["VoiceFileDirectory"]));
            set => this["VoiceFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LEDFileDirectory
        {
            get => ((string)(this["LEDFileDirectory"]));
            set => this["LEDFileDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QFIDTagDirectory
        {
            get => ((string)(this["QFIDTagDirectory"]));
            set => this["QFIDTagDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FindPattern
        {
            // The single last pattern, distinct from the FindPatterns collection, which is stored
            // under its own key.
            get => ((string)(this["FindPattern"]));
            set => this["FindPattern"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ReplacePattern
        {
            get => ((string)(this["ReplacePattern"]));
            set => this["ReplacePattern"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentUICulture
        {
            // Stored as text, with an empty default; nothing here checks that it names a culture.
            get => ((string)(this["CurrentUICulture"]));
            set => this["CurrentUICulture"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultChip
        {
            // Stored as text with an empty default; nothing here checks the value against a list
            // of chips.
            get => ((string)(this["DefaultChip"]));
            set => this["DefaultChip"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IOExpanderDirectory
        {
            get => ((string)(this["IOExpanderDirectory"]));
            set => this["IOExpanderDirectory"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Serial_PortName
        {
            // The serial settings below mix text and numbers: port name, stop bits, parity and
            // handshake are stored as strings, while baud rate and data bits are ints.
            get => ((string)(this["Serial_PortName"]));
            set => this["Serial_PortName"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Serial_StopBits
        {
            // Kept as text with an empty default rather than as a number or enum value, so
            // whatever reads it must convert it.
            get => ((string)(this["Serial_StopBits"]));
            set => this["Serial_StopBits"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Serial_Parity
        {
            get => ((string)(this["Serial_Parity"]));
            set => this["Serial_Parity"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Serial_Handshake
        {
            get => ((string)(this["Serial_Handshake"]));
            set => this["Serial_Handshake"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DisableDay
        {
            // Stored as a plain string with an empty default.
            get => ((string)(this["DisableDay"]));
            set => this["DisableDay"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DisableDay_SPI1
        {
            // A separate key from DisableDay, so the two values are saved independently.
            get => ((string)(this["DisableDay_SPI1"]));
            set => this["DisableDay_SPI1"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProjectName
        {
            get => ((string)(this["ProjectName"]));
            set => this["ProjectName"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ClientName
        {
            get => ((string)(this["ClientName"]));
            set => this["ClientName"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProjectDIR
        {
            // The key text is "ProjectDIR" exactly as written, capitals included.
            get => ((string)(this["ProjectDIR"]));
            set => this["ProjectDIR"] = value;
        }

        /// <summary>
        /// There is no DefaultSettingValue, so this collection is null until one is assigned; code
        /// that adds to it must create it first.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentFiles
        {
            get => ((global::System.Collections.Specialized.StringCollection)(this["RecentFiles"]));
            set => this["RecentFiles"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection FindPatterns
        {
            // Like RecentFiles, null until a collection is assigned.
            get => ((global::System.Collections.Specialized.StringCollection)(this["FindPatterns"]));
            set => this["FindPatterns"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection ReplacePatterns
        {
            // Like RecentFiles, null until a collection is assigned.
            get => ((global::System.Collections.Specialized.StringCollection)(this["ReplacePatterns"]));
            set => this["ReplacePatterns"] = value;
        }

        /// <summary>
        /// The base converts the default text "False" to a bool, so the unboxing cast in the getter
        /// sees a bool.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MatchCase
        {
            get => ((bool)(this["MatchCase"]));
            set => this["MatchCase"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MatchWholeWord
        {
            get => ((bool)(this["MatchWholeWord"]));
            set => this["MatchWholeWord"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisablePB_VDD_Warning
        {
            // Defaults to false like the other flags, except AutoComplete and UpdateRequired.
            get => ((bool)(this["DisablePB_VDD_Warning"]));
            set => this["DisablePB_VDD_Warning"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoComplete
        {
            // One of two flags that default to true; the other is UpdateRequired.
            get => ((bool)(this["AutoComplete"]));
            set => this["AutoComplete"] = value;
        }

        /// <summary>
        /// The four expander flags, numbered 0 to 3, each have their own key and default, so each
        /// is saved on its own.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableIOExpander0
        {
            get => ((bool)(this["EnableIOExpander0"]));
            set => this["EnableIOExpander0"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableIOExpander1
        {
            get => ((bool)(this["EnableIOExpander1"]));
            set => this["EnableIOExpander1"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableIOExpander2
        {
            get => ((bool)(this["EnableIOExpander2"]));
            set => this["EnableIOExpander2"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableIOExpander3
        {
            get => ((bool)(this["EnableIOExpander3"]));
            set => this["EnableIOExpander3"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Visible_LogWindow
        {
            // Defaults to false, so a fresh store starts with this flag off.
            get => ((bool)(this["Visible_LogWindow"]));
            set => this["Visible_LogWindow"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpdateRequired
        {
            // Defaults to true, unlike most of the flags here.
            get => ((bool)(this["UpdateRequired"]));
            set => this["UpdateRequired"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Direction
        {
            // The default text "0" is converted by the base to the int 0 before the cast.
            get => ((int)(this["Direction"]));
            set => this["Direction"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Radix
        {
            // Stored as a plain int with default 0; nothing here limits its range.
            get => ((int)(this["Radix"]));
            set => this["Radix"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("9600")]
        public int Serial_BaudRate
        {
            // Defaults to 9600 when no value has been saved.
            get => ((int)(this["Serial_BaudRate"]));
            set => this["Serial_BaudRate"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public int Serial_DataBits
        {
            // Defaults to 8 when no value has been saved.
            get => ((int)(this["Serial_DataBits"]));
            set => this["Serial_DataBits"] = value;
        }
    }
}
