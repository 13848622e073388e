/*
 * Builds a file-dialog filter string ("label|pattern") for the listed file types. For BIN it
 * yields "BIN " plus the FileType label text, then "(*.bin)|*.bin". Any other type gets an empty
 * string.
 */
namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// FileWords 檔案字詞類別
    /// </summary>
    static class FileWords
    {
        #region 類別方法
        /// <summary>
        /// 檔案名稱
        /// </summary>
        /// <param name="type">檔案類型</param>
        internal static string FileName(FileTpye type)
        {
            switch (type)
            {
                case FileTpye.BIN:
                case FileTpye.CDS:
                case FileTpye.FTC:
                case FileTpye.HEX:
                case FileTpye.S19:
                    return $"{type} {LabelType.FileType.GetLanguage()}(*.{type.ToString().ToLower()})|*.{type.ToString().ToLower()}";
                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}
