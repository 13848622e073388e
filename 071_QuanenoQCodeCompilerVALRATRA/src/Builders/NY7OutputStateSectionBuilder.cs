/*
 * Supplies the output-state section builder with its VALRATRA state: each state it creates is a
 * QCodeOutputState that carries only its source location.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    class NY7OutputStateSectionBuilder : OutputStateSectionBuilder
    {
        protected override IQCodeOutputState CreateState(ITextLocation location)
        {
            return new QCodeOutputState { Location = location };
        }
    }
}
