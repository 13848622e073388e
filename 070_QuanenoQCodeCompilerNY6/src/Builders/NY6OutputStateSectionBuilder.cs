using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.States;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    class NY6OutputStateSectionBuilder : OutputStateSectionBuilder
    {
        /// <summary>
        /// Output states are the NY6 ones, which count their references.
        /// </summary>
        protected override IQCodeOutputState CreateState(ITextLocation location)
        {
            return new QCodeOutputState { Location = location };
        }
    }
}
