/*
 * Gives the inherited action-mark state section building its VALRATRA state: each call returns a
 * new QCodeActionMarkState carrying the given source location.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    class ActionMarkStateSectionBuilder : Compiler.Builders.ActionmarkStateSectionBuilderBase
    {
        protected override IQCodeMarkState CreateState(ITextLocation location)
        {
            return new QCodeActionMarkState() { Location = location };
        }
    }
}
