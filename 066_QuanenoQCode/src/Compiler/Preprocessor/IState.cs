/*
 * A preprocessor state linked to an InnerState, with a line number, a Skip flag, and Push and Pop
 * methods that each return an IState.
 */
namespace Quaneno.QCode.Compiler.Preprocessor
{
    interface IState
    {
        IState InnerState { get; set; }

        int LineNumber { get; }
        /// <summary>
        /// 是否需要跳过上下文代码
        /// </summary>
        bool Skip { get; }
        IState Pop();

        IState Push(IState state);

    }
}
