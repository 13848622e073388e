/*
 * Holds one file entry for the UI: a source path, a replacement path and a selection flag, each
 * wrapped in a BaseOption that is created once in the constructor and never reassigned.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// ファイル項目
    /// </summary>
    public class FileItem
    {
        public BaseOption<string> SourceFile { get; }
        public BaseOption<string> ReplaceFile { get; }
        public BaseOption<bool> IsSelected { get; }

        internal FileItem(
            string sourceFile,
            string replaceile)
        {
            // Null paths are stored as empty strings, so neither option starts out holding null.
            this.SourceFile = new BaseOption<string>(sourceFile ?? string.Empty, true);
            this.ReplaceFile = new BaseOption<string>(replaceile ?? string.Empty, true);
            this.IsSelected = new BaseOption<bool>(false, true);
        }
    }
}
