using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.States;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// Action mark states are the IxbeZo ones, which count their references.
    /// </summary>
    internal class ActionMarkStateSectionBuilder : ActionmarkStateSectionBuilderBase
    {
        protected override IQCodeMarkState CreateState(ITextLocation location)
        {
            return new QCodeActionMarkState { Location = location };
        }
    }

    /// <summary>
    /// Melody mark states are the IxbeZo ones, which count their references.
    /// </summary>
    internal class IxbeZoMelodymarkStateSectionBuilder : MelodymarkStateSectionBuilder
    {
        protected override IQCodeMarkState CreateState(ITextLocation location)
        {
            return new QCodeMelodyMarkState { Location = location };
        }
    }

    /// <summary>
    /// Output states (of the chip and of the four IO expanders) are the IxbeZo ones, which
    /// turn their values into pin outputs and count their references. The base hands them over
    /// with the section id, so the initializer can tell the expander sections apart.
    /// </summary>
    internal class IxbeZoOutputStateSectionBuilder : OutputStateSectionBuilder
    {
        protected override IQCodeOutputState CreateState(ITextLocation location)
        {
            return new QCodeOutputState { Location = location };
        }
    }
}
