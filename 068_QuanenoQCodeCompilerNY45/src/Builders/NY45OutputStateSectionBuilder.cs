/*
 * Supplies the NY45 state type to the shared output-state section builder, which calls CreateState
 * for each state it builds.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.States;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class NY45OutputStateSectionBuilder : Compiler.Builders.OutputStateSectionBuilder
    {
        protected override IQCodeOutputState CreateState(ITextLocation location)
        {
            return new NY45OutputState();
        }
    }
}
