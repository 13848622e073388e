using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Quaneno.SpiEncoder.Properties
{
    /// <summary>リソース</summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        #region フィールド

        /// <summary>リソースマネージャー</summary>
        private static ResourceManager resourceMan;

        /// <summary>カルチャ</summary>
        private static CultureInfo resourceCulture;

        #endregion

        #region コンストラクター

        /// <summary>インスタンスを初期化します。</summary>
        internal Resources()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>リソースマネージャーを提供します。</summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Quaneno.SpiEncoder.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>カルチャを取得または設定します。</summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Icon AboutLogo => (System.Drawing.Icon)ResourceManager.GetObject("AboutLogo", resourceCulture);

        internal static UnmanagedMemoryStream Action_LabelSort => ResourceManager.GetStream("Action_LabelSort", resourceCulture);

        internal static UnmanagedMemoryStream ActionSections => ResourceManager.GetStream("ActionSections", resourceCulture);

        internal static UnmanagedMemoryStream Add => ResourceManager.GetStream("Add", resourceCulture);

        internal static UnmanagedMemoryStream AddSentence => ResourceManager.GetStream("AddSentence", resourceCulture);

        internal static UnmanagedMemoryStream AddStep => ResourceManager.GetStream("AddStep", resourceCulture);

        internal static UnmanagedMemoryStream Build => ResourceManager.GetStream("Build", resourceCulture);

        internal static UnmanagedMemoryStream Close => ResourceManager.GetStream("Close", resourceCulture);

        internal static UnmanagedMemoryStream ConfigureDownload => ResourceManager.GetStream("ConfigureDownload", resourceCulture);

        internal static UnmanagedMemoryStream CyberonVoiceRecognitionSections => ResourceManager.GetStream("CyberonVoiceRecognitionSections", resourceCulture);

        internal static UnmanagedMemoryStream Demo => ResourceManager.GetStream("Demo", resourceCulture);

        internal static byte[] Demo_NX1 => (byte[])ResourceManager.GetObject("Demo_NX1", resourceCulture);

        internal static byte[] Demo_NX1_Debug => (byte[])ResourceManager.GetObject("Demo_NX1_Debug", resourceCulture);

        internal static byte[] Demo_NY6 => (byte[])ResourceManager.GetObject("Demo_NY6", resourceCulture);

        internal static byte[] Demo_VALRATRA => (byte[])ResourceManager.GetObject("Demo_VALRATRA", resourceCulture);

        internal static UnmanagedMemoryStream DemoProgramDownload => ResourceManager.GetStream("DemoProgramDownload", resourceCulture);

        internal static UnmanagedMemoryStream Down => ResourceManager.GetStream("Down", resourceCulture);

        internal static UnmanagedMemoryStream Exit => ResourceManager.GetStream("Exit", resourceCulture);

        internal static UnmanagedMemoryStream HexEditor => ResourceManager.GetStream("HexEditor", resourceCulture);

        internal static UnmanagedMemoryStream History => ResourceManager.GetStream("History", resourceCulture);

        internal static byte[] HistoryData => (byte[])ResourceManager.GetObject("HistoryData", resourceCulture);

        internal static UnmanagedMemoryStream Insert => ResourceManager.GetStream("Insert", resourceCulture);

        internal static UnmanagedMemoryStream InsertSentence => ResourceManager.GetStream("InsertSentence", resourceCulture);

        internal static UnmanagedMemoryStream InsertStep => ResourceManager.GetStream("InsertStep", resourceCulture);

        internal static UnmanagedMemoryStream LEDStripSections => ResourceManager.GetStream("LEDStripSections", resourceCulture);

        internal static UnmanagedMemoryStream Logo => ResourceManager.GetStream("Logo", resourceCulture);

        internal static UnmanagedMemoryStream MIDISections => ResourceManager.GetStream("MIDISections", resourceCulture);

        internal static UnmanagedMemoryStream New => ResourceManager.GetStream("New", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_MenuItemType_Message_en_US => ResourceManager.GetString("Quaneno_SpiEncoder_Core_MenuItemType_Message_en_US", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_MenuItemType_Message_zh_CN => ResourceManager.GetString("Quaneno_SpiEncoder_Core_MenuItemType_Message_zh_CN", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_MenuItemType_Message_zh_TW => ResourceManager.GetString("Quaneno_SpiEncoder_Core_MenuItemType_Message_zh_TW", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_MenuItemType_ToolBarToolTip_Message_en_US => ResourceManager.GetString("Quaneno_SpiEncoder_Core_MenuItemType_ToolBarToolTip_Message_en_US", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_MenuItemType_ToolBarToolTip_Message_zh_CN => ResourceManager.GetString("Quaneno_SpiEncoder_Core_MenuItemType_ToolBarToolTip_Message_zh_CN", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_MenuItemType_ToolBarToolTip_Message_zh_TW => ResourceManager.GetString("Quaneno_SpiEncoder_Core_MenuItemType_ToolBarToolTip_Message_zh_TW", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_MenuItemType_ToolTip_Message_en_US => ResourceManager.GetString("Quaneno_SpiEncoder_Core_MenuItemType_ToolTip_Message_en_US", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_MenuItemType_ToolTip_Message_zh_CN => ResourceManager.GetString("Quaneno_SpiEncoder_Core_MenuItemType_ToolTip_Message_zh_CN", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_MenuItemType_ToolTip_Message_zh_TW => ResourceManager.GetString("Quaneno_SpiEncoder_Core_MenuItemType_ToolTip_Message_zh_TW", resourceCulture);

        internal static string Quaneno_SpiEncoder_Ui_Language_en_US => ResourceManager.GetString("Quaneno_SpiEncoder_Ui_Language_en_US", resourceCulture);

        internal static string Quaneno_SpiEncoder_Ui_Language_zh_CN => ResourceManager.GetString("Quaneno_SpiEncoder_Ui_Language_zh_CN", resourceCulture);

        internal static string Quaneno_SpiEncoder_Ui_Language_zh_TW => ResourceManager.GetString("Quaneno_SpiEncoder_Ui_Language_zh_TW", resourceCulture);

        internal static UnmanagedMemoryStream Open => ResourceManager.GetStream("Open", resourceCulture);

        internal static UnmanagedMemoryStream Play => ResourceManager.GetStream("Play", resourceCulture);

        internal static UnmanagedMemoryStream Redo => ResourceManager.GetStream("Redo", resourceCulture);

        internal static UnmanagedMemoryStream Remove => ResourceManager.GetStream("Remove", resourceCulture);

        internal static UnmanagedMemoryStream RemoveAll => ResourceManager.GetStream("RemoveAll", resourceCulture);

        internal static UnmanagedMemoryStream Reopen => ResourceManager.GetStream("Reopen", resourceCulture);

        internal static UnmanagedMemoryStream RomSizeCalculation => ResourceManager.GetStream("RomSizeCalculation", resourceCulture);

        internal static UnmanagedMemoryStream Save => ResourceManager.GetStream("Save", resourceCulture);

        internal static UnmanagedMemoryStream SaveAs => ResourceManager.GetStream("SaveAs", resourceCulture);

        internal static UnmanagedMemoryStream SaveProgramDownload => ResourceManager.GetStream("SaveProgramDownload", resourceCulture);

        internal static UnmanagedMemoryStream Sentence_Export => ResourceManager.GetStream("Sentence_Export", resourceCulture);

        internal static UnmanagedMemoryStream Sentence_Import => ResourceManager.GetStream("Sentence_Import", resourceCulture);

        internal static UnmanagedMemoryStream Sentences => ResourceManager.GetStream("Sentences", resourceCulture);

        internal static UnmanagedMemoryStream Settings => ResourceManager.GetStream("Settings", resourceCulture);

        internal static UnmanagedMemoryStream SPIDataDownload => ResourceManager.GetStream("SPIDataDownload", resourceCulture);

        internal static UnmanagedMemoryStream Stop => ResourceManager.GetStream("Stop", resourceCulture);

        internal static UnmanagedMemoryStream Undo => ResourceManager.GetStream("Undo", resourceCulture);

        internal static UnmanagedMemoryStream Up => ResourceManager.GetStream("Up", resourceCulture);

        internal static UnmanagedMemoryStream UserDefinedNew => ResourceManager.GetStream("UserDefinedNew", resourceCulture);

        internal static UnmanagedMemoryStream UserDefinedSections => ResourceManager.GetStream("UserDefinedSections", resourceCulture);

        internal static UnmanagedMemoryStream VoiceSections => ResourceManager.GetStream("VoiceSections", resourceCulture);

        #endregion
    }
}
