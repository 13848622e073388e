namespace Quaneno.QCode.Compiler.Preprocessor
{
    /// <summary>
    /// Handles one preprocessor directive line.
    /// </summary>
    interface IStatementHandler
    {
        /// <summary>
        /// 声明指令处理
        /// </summary>
        /// <param name="output">输出源文本</param>
        /// <param name="ec">错误收集</param>
        /// <param name="lineText">一行文本</param>
        void Process(ITextOutput output, IErrorCollect ec, string lineText);
    }
}
