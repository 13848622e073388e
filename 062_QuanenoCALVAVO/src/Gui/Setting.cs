using System.Globalization;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.CALVAVO.Core;

namespace Quaneno.CALVAVO.Gui
{
    /// <summary>
    /// CALVAVO 畫面設定: the languages the window offers and the file dialogs it opens.
    /// </summary>
    public static class Setting
    {
        /// <summary>
        /// 英文語系: the language used when the system's is not offered.
        /// </summary>
        public static readonly CultureInfo ENGLISH_CULTURE = new CultureInfo("en-US");

        /// <summary>
        /// 支援語系: English, Traditional and Simplified Chinese, as the Language menu offers them.
        /// </summary>
        public static readonly CultureInfo[] SUPPORT_CULTURE = new CultureInfo[]
        {
            ENGLISH_CULTURE,
            new CultureInfo("zh-TW"),
            new CultureInfo("zh-CN"),
        };

        /// <summary>
        /// 開啟檔案對話框: picks the bin file to download.
        /// </summary>
        public static OpenFileDialog OPEN_DIALOG(ResourceDictionary resourceDictionary)
        {
            return new OpenFileDialog
            {
                Title = GetText(resourceDictionary, "OpenDialogTitle", "Open"),
                Filter = $"{GetText(resourceDictionary, "BinFileFilter", "Bin File")} (*.{FileType.Bin.GetFileTypeExtension()})|*.{FileType.Bin.GetFileTypeExtension()}",
                CheckFileExists = true,
                Multiselect = false,
            };
        }

        /// <summary>
        /// 儲存檔案對話框: names the update package exported for embedded flash or SPI flash,
        /// starting beside the download file.
        /// </summary>
        public static SaveFileDialog SAVE_DIALOG(CALVAVOProject project, ResourceDictionary resourceDictionary, bool isSpiFlash)
        {
            string extension = FileType.Manifest.GetFileTypeExtension();
            string filePath = project.DownloadFile.Value;
            return new SaveFileDialog
            {
                Title = GetText(resourceDictionary, isSpiFlash ? "ExportSPIFlashTitle" : "ExportICTitle", isSpiFlash ? "Export SPI Flash" : "Export IC"),
                Filter = $"{GetText(resourceDictionary, "ManifestFileFilter", "Update Package")} (*.{extension})|*.{extension}",
                DefaultExt = extension,
                AddExtension = true,
                OverwritePrompt = true,
                InitialDirectory = string.IsNullOrEmpty(filePath) ? string.Empty : Path.GetDirectoryName(filePath),
                FileName = string.IsNullOrEmpty(filePath) ? string.Empty : Path.GetFileNameWithoutExtension(filePath) + (isSpiFlash ? "_SPIFlash" : "_IC"),
            };
        }

        /// <summary>
        /// A text of the language dictionary, or the given default when the dictionary lacks it.
        /// </summary>
        private static string GetText(ResourceDictionary resourceDictionary, string key, string defaultText)
        {
            return resourceDictionary != null && resourceDictionary.Contains(key) ? string.Format("{0}", resourceDictionary[key]) : defaultText;
        }
    }
}
