namespace Quaneno.QCode.Compiler.Preprocessor
{
    /// <summary>
    /// A state opened by ifdef, ifndef or else, which an endif closes.
    /// </summary>
    interface IConditionalState : IState
    {
    }
}
