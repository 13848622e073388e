/*
 * Supplies the NY6 action-mark state to the shared section-builder base: each CreateState call
 * returns a new QCodeActionMarkState that carries the given location.
 */
using Quaneno.Core;
namespace Quaneno.QCode.Compiler.NY6.Builders
{
    class ActionMarkStateSectionBuilder : Quaneno.QCode.Compiler.Builders.ActionmarkStateSectionBuilderBase
    {
        protected override IQCodeMarkState CreateState(ITextLocation location)
        {
            return new QCode.Compiler.NY6.Model.States.QCodeActionMarkState { Location = location };
        }
    }
}
