/*
 * Library-file result codes; beyond success, missing and invalid files, FILE_NEW (3) marks a file
 * made by newer software.
 */
using System.ComponentModel;

namespace Quaneno.Library.Core
{
    /// <summary>
    ///     程式庫檔錯誤碼
    /// </summary>
    public enum LibraryFileErrorCode
    {
        [Description("正常。")]
        NO_ERROR = 0,

        [Description("檔案沒有找到。")]
        FILE_NOT_FOUND = 1,

        [Description("無效的檔案。")]
        INVALID_LIBRARY_FILE = 2,

        [Description("此為新版軟體產生的檔，請下載最新版本，重新開啟檔。")]
        FILE_NEW = 3

    }
}
