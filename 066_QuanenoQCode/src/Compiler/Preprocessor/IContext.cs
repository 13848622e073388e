/*
 * Exposes the current preprocessor IState and a Skip flag; states are pushed and popped.
 */
namespace Quaneno.QCode.Compiler.Preprocessor
{
    interface IContext
    {
        IState CurrentState { get; }
        bool Skip { get; }

        void PopState();

        void PushState(IState state);
    }
}
