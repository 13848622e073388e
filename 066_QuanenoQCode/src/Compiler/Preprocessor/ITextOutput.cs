/*
 * Line-based output that writes either text or a blank line and reports the current line.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Preprocessor
{
    interface ITextOutput
    {
        /// <summary>
        /// 输出当前行数
        /// </summary>
        int CurrentLine { get; }

        void BlankLine();

        void WriteLine(string text);
    }
}
