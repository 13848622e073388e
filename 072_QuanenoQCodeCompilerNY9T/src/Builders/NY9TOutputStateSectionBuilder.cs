/*
 * Supplies the NY9T state type for the shared output-state section builder: each state it creates
 * is an NY9TOutputState carrying the given source location.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.States;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    class NY9TOutputStateSectionBuilder : Quaneno.QCode.Compiler.Builders.OutputStateSectionBuilder
    {
        protected override Quaneno.QCode.Compiler.IQCodeOutputState CreateState(Quaneno.Core.ITextLocation location)
        {
            return new NY9TOutputState(){Location = location};
        }
    }
}
