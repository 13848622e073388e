/*
 * Exposes the application's user settings as static properties that read and write the generated
 * Settings.Default store, plus a few values computed from the entry assembly or the environment,
 * or held only in memory. Enum-typed settings are stored as names or ints and converted on every
 * access; name-stored ones fall back to a default when the text does not parse. Changes stay in
 * memory until Save writes them out. Upgrade pulls values from the previous version's store while
 * UpdateRequired is set, so it has to run before other settings are read.
 */
using Quaneno.QCode.Wpf.Converter;
using Quaneno.QCode.Wpf.Properties;
using Quaneno.Core;
using System.Reflection;
using System.IO;
using System;
using System.IO.Ports;
using System.Collections.Specialized;

namespace Quaneno.QCode
{
    public class ApplicationSetting
    {
        /// <summary>
        /// Cache for AssemblyTitle, filled on first read; it stays null while both lookups yield
        /// nothing, so the lookup repeats on each read in that case.
        /// </summary>
        static string? _assemblyTitle;

        /// <summary>
        /// Every exception from the store is swallowed, so a failed write leaves no trace and
        /// in-memory values are simply not persisted; callers cannot tell success from failure.
        /// </summary>
        public static void Save()
        {
            try
            {
                Settings.Default.Save();
            }
            catch
            {
                // Save failed, ignore
            }
        }       
       
        /// <summary>
        /// Plain static property, not backed by Settings, so it resets on each start; the same
        /// holds for GenerateResource and AsDebugMode.
        /// </summary>
        public static bool AutoUpdate { get; set; }

        public static string AssemblyTitle
        {
            get
            {
                if (string.IsNullOrEmpty(_assemblyTitle))
                {
                    // Only the first attribute found is used; inherited attributes are excluded by
                    // the false argument.
                    var attributes = System.Reflection. Assembly.GetEntryAssembly()!.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                    if (attributes.Length > 0)
                    {
                        var titleAttribute = (AssemblyTitleAttribute)attributes[0];
                        if (titleAttribute.Title != "")
                        {
                            _assemblyTitle = titleAttribute.Title;
                        }
                    }
                    if (string.IsNullOrEmpty(_assemblyTitle))
                        _assemblyTitle = Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly()!.CodeBase);
                }
                return _assemblyTitle!;
            }
        }
        public static bool GenerateResource { get; set; }
        /// <summary>
        /// Recomputed on every read as the folder that holds the entry assembly file.
        /// </summary>
        public static string CurrentDir => Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly()!.Location)!;

        /// <summary>
        /// Like the other directory properties below, this is a pass-through; a new value only
        /// survives a restart after Save.
        /// </summary>
        public static string AudioFilterDirectory
        {
            get => Settings.Default.AudioFilterDirectory;
            set => Settings.Default.AudioFilterDirectory = value;
        }

        public static string EnvelopFileDirectory
        {
            get => Settings.Default.EnvelopFileDirectory;
            set => Settings.Default.EnvelopFileDirectory = value;
        }
        public static string InstrumentFileDirectory
        {
            get => Settings.Default.InstrumentFileDirectory;
            set => Settings.Default.InstrumentFileDirectory = value;
        }

        public static string MdbFileDirectory
        {
            get => Settings.Default.MdbFileDirectory;
            set => Settings.Default.MdbFileDirectory = value;
        }

        internal static bool AsDebugMode { get; set; }

        public static string TouchKeyFileDirectory
        {
            get => Settings.Default.TouchKeyFileDirectory;
            set => Settings.Default.TouchKeyFileDirectory = value;
        }

        public static string SpiFileDirectory
        {
            get => Settings.Default.SpiFileDirectory;
            set => Settings.Default.SpiFileDirectory = value;
        }

        public static string VRFileDirectory
        {
            get => Settings.Default.VRFileDirectory;
            set => Settings.Default.VRFileDirectory = value;
        }

        public static string MusicFileDirectory
        {
            get => Settings.Default.MusicFileDirectory;
            set => Settings.Default.MusicFileDirectory = value;
        }

        public static string QcFileDirectory
        {
            get => Settings.Default.QcFileDirectory;
            set => Settings.Default.QcFileDirectory = value;
        }

        public static string QcExportDirectory
        {
            get => Settings.Default.QcExportDirectory;
            set => Settings.Default.QcExportDirectory = value;
        }

        public static string ActionFileDirectory
        {
            get => Settings.Default.ActionFileDirectory;
            set => Settings.Default.ActionFileDirectory = value;
        }
        public static string VoiceFileDirectory
        {
            get => Settings.Default.VoiceFileDirectory;
            set => Settings.Default.VoiceFileDirectory = value;
        }

        public static string LEDFileDirectory
        {
            get => Settings.Default.LEDFileDirectory;
            set => Settings.Default.LEDFileDirectory = value;
        }

        public static string QFIDTagDirectory
        {
            get => Settings.Default.QFIDTagDirectory;
            set => Settings.Default.QFIDTagDirectory = value;
        }

        /// <summary>
        /// 最近開啟的檔案
        /// </summary>
        public static StringCollection RecentFiles
        {
            // No setter: when the stored collection is null an empty one is created and stored, so
            // callers add or remove items on the returned instance and those changes are saved
            // with the settings.
            get => Settings.Default.RecentFiles ?? (Settings.Default.RecentFiles = new());
        }

        public static string FindPattern
        {
            get => Settings.Default.FindPattern;
            set => Settings.Default.FindPattern = value;
        }

        /// <summary>
        /// Same lazy-create pattern as RecentFiles, giving find history a non-null collection to
        /// modify in place.
        /// </summary>
        public static StringCollection FindPatterns
        {
            get => Settings.Default.FindPatterns ?? (Settings.Default.FindPatterns = new());
        }

        public static string ReplacePattern
        {
            get => Settings.Default.ReplacePattern;
            set => Settings.Default.ReplacePattern = value;
        }

        /// <summary>
        /// Same lazy-create pattern, holding replace history.
        /// </summary>
        public static StringCollection ReplacePatterns
        {
            get => Settings.Default.ReplacePatterns ?? (Settings.Default.ReplacePatterns = new());
        }

        public static bool MatchCase
        {
            get => Settings.Default.MatchCase;
            set => Settings.Default.MatchCase = value;
        }

        public static bool MatchWholeWord
        {
            get => Settings.Default.MatchWholeWord;
            set => Settings.Default.MatchWholeWord = value;
        }

        public static int Direction
        {
            get => Settings.Default.Direction;
            set => Settings.Default.Direction = value;
        }

        /// <summary>
        /// Stored as an int and cast back without a range check, so a stored number with no
        /// matching member comes back as an undefined Radix value.
        /// </summary>
        public static Radix Radix
        {
            get => (Radix)Settings.Default.Radix;
            set => Settings.Default.Radix = (int)value;
        }

        public static bool DisablePB_VDD_Warning
        {
            get => Settings.Default.DisablePB_VDD_Warning;
            set => Settings.Default.DisablePB_VDD_Warning = value;
        }

        /// <summary>
        /// Holds a culture name such as "zh-TW"; CultureService reads it at start and writes it
        /// back when the culture changes.
        /// </summary>
        public static string CurrentCulture
        {
            get => Settings.Default.CurrentUICulture;
            set => Settings.Default.CurrentUICulture = value;
        }

        public static bool AutoComplete
        {
            get => Settings.Default.AutoComplete;
            set => Settings.Default.AutoComplete = value;
        }

        /// <summary>
        /// Stored as the enum name; a null or unparsable string reads as MaskRomId.Default.
        /// Enum.TryParse also accepts numeric text, so "3" parses even if no member has that value.
        /// </summary>
        public static MaskRomId DefaultChip
        {
            get => Enum.TryParse(Settings.Default.DefaultChip, out MaskRomId result) ? result : MaskRomId.Default;
            set => Settings.Default.DefaultChip = value.ToString();
        }

        public static string LocalAppData => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        public static string NormalLayout
        {
            // Fixed file path under the local application data folder, built by string
            // concatenation with a literal backslash separator.
            get => LocalAppData + @"\Quaneno\Q-Code\NormalLayout3.xml";
        } 
        public static string IOExpanderDirectory
        {
            get => Settings.Default.IOExpanderDirectory;
            set => Settings.Default.IOExpanderDirectory = value;
        }

        public static bool EnableIOExpander0
        {
            get => Settings.Default.EnableIOExpander0;
            set => Settings.Default.EnableIOExpander0 = value;
        }

        public static bool EnableIOExpander1
        {
            get => Settings.Default.EnableIOExpander1;
            set => Settings.Default.EnableIOExpander1 = value;
        }

        public static bool EnableIOExpander2
        {
            get => Settings.Default.EnableIOExpander2;
            set => Settings.Default.EnableIOExpander2 = value;
        }

        public static bool EnableIOExpander3
        {
            get => Settings.Default.EnableIOExpander3;
            set => Settings.Default.EnableIOExpander3 = value;
        }

        public static string Serial_PortName
        {
            get => Settings.Default.Serial_PortName;
            set => Settings.Default.Serial_PortName = value;
        }

        public static int Serial_BaudRate
        {
            get => Settings.Default.Serial_BaudRate;
            set => Settings.Default.Serial_BaudRate = value;
        }

        public static int Serial_DataBits
        {
            get => Settings.Default.Serial_DataBits;
            set => Settings.Default.Serial_DataBits = value;
        }

        /// <summary>
        /// Stored as the enum name; anything that does not parse reads as StopBits.One, and Parity
        /// and Handshake below fall back to None the same way.
        /// </summary>
        public static StopBits Serial_StopBits
        {
            get => Enum.TryParse(Settings.Default.Serial_StopBits, out StopBits result) ? result : StopBits.One;
            set => Settings.Default.Serial_StopBits = value.ToString();
        }

        public static Parity Serial_Parity
        {
            get => Enum.TryParse(Settings.Default.Serial_Parity, out Parity result) ? result : Parity.None;
            set => Settings.Default.Serial_Parity = value.ToString();
        }

        public static Handshake Serial_Handshake
        {
            get => Enum.TryParse(Settings.Default.Serial_Handshake, out Handshake result) ? result : Handshake.None;
            set => Settings.Default.Serial_Handshake = value.ToString();
        }

        public static bool LogWindow
        {
            get => Settings.Default.Visible_LogWindow;
            set => Settings.Default.Visible_LogWindow = value;
        }

        /// <summary>
        /// Reads true only while the stored stamp equals today's date formatted as yyyyMMdd, so the
        /// suppression lapses by itself on the next calendar day. Assigning false does nothing, so
        /// a stamp set today cannot be undone through this property.
        /// </summary>
        public static bool DisableTody //當天不顯示(Endphase, MSGBOX)
        {
            get => Settings.Default.DisableDay?.Equals(DateTime.Now.ToString("yyyyMMdd")) ?? false;
            set { if (value) Settings.Default.DisableDay = DateTime.Now.ToString("yyyyMMdd"); }
        }

        /// <summary>
        /// Same day-stamp rule as DisableTody, kept in a separate setting so the two suppressions
        /// expire independently.
        /// </summary>
        public static bool DisableTody_SPI1 //當天不顯示(Endphase, MSGBOX)
        {
            get => Settings.Default.DisableDay_SPI1?.Equals(DateTime.Now.ToString("yyyyMMdd")) ?? false;
            set { if (value) Settings.Default.DisableDay_SPI1 = DateTime.Now.ToString("yyyyMMdd"); }
        }

        public static string ProjectName
        {
            get => Settings.Default.ProjectName;
            set => Settings.Default.ProjectName = value;
        }
        public static string ClientName
        {
            get => Settings.Default.ClientName;
            set => Settings.Default.ClientName = value;
        }

        /// <summary>
        /// A null or empty stored value falls back to a "QCode Projects" folder under My Documents,
        /// with a trailing backslash; the folder is not created here.
        /// </summary>
        public static string ProjectDirectory
        {
            get
            {
                if (!string.IsNullOrEmpty(Settings.Default.ProjectDIR))
                    return Settings.Default.ProjectDIR;
                return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\QCode Projects\";
            }
            set => Settings.Default.ProjectDIR = value;
        }

        /// <summary>
        /// Upgrade copies values from the previous version's settings store; clearing the flag
        /// makes later calls do nothing, but the cleared flag persists only once Save runs.
        /// </summary>
        public static void Upgrade()
        {
            if (Settings.Default.UpdateRequired)
            {
                Settings.Default.Upgrade();
                Settings.Default.UpdateRequired = false;
            }
        }
    }
}
