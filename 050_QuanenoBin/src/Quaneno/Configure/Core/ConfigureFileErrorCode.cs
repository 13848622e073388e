/*
 * Configuration-file result codes with Chinese Description text: success, file not found, or
 * invalid file.
 */
using System.ComponentModel;

namespace Quaneno.Configure.Core
{
    /// <summary>
    ///     設定檔錯誤碼
    /// </summary>
    public enum ConfigureFileErrorCode
    {
        [Description("正常。")]
        NO_ERROR = 0,

        [Description("檔案沒有找到。")]
        FILE_NOT_FOUND = 1,

        [Description("無效的檔案。")]
        INVALID_CONFIGURE_FILE = 2
    }
}
