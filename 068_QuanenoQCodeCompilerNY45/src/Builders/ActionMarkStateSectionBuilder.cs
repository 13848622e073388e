/*
 * Supplies the NY45 state object for the action-mark state section: the inherited section builder
 * calls CreateState with a text location and gets back a new QCodeActionMarkState that carries it.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.States;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class ActionMarkStateSectionBuilder : Quaneno.QCode.Compiler.Builders.ActionmarkStateSectionBuilderBase
    {
        protected override IQCodeMarkState CreateState(ITextLocation location)
        {
            var activeState = new QCodeActionMarkState
            {
                Location = location,
            };
            return activeState;
        }
    }
}
