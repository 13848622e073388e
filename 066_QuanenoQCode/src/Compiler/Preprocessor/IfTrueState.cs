/*
 * Conditional state pushed when an ifdef key is defined, or by else.
 */
namespace Quaneno.QCode.Compiler.Preprocessor
{
    internal class IfTrueState : AbstractState, IConditionalState
    {
        public IfTrueState(int linenumber)
            : base(linenumber)
        {

        }
    }
}
