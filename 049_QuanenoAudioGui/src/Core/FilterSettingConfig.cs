/*
 * Carries filter-setting inputs and outcome: a culture readable only inside this assembly, empty
 * file and backup paths, and a Result that starts true.
 */
using System.Globalization;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// FilterSettingの設定を表す. ※このフォルダ内に作成
    /// </summary>
    public class FilterSettingConfig
    {
        public CultureInfo CultureInfo { internal get; set; }

        public string FilePath { get; set; } = string.Empty;

        public bool Result { get; internal set; } = true;

        internal string BackupFilePath { get; set; } = string.Empty;
    }
}
