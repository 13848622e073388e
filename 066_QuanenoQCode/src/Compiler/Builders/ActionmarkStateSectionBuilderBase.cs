using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Builds the action mark states as the wave mark states are built; the subclass makes the
    /// states.
    /// </summary>
    abstract class ActionmarkStateSectionBuilderBase : WavemarkStateSectionBuilder
    {
        protected abstract override IQCodeMarkState CreateState(ITextLocation location);

        protected override void SetSection(BuildContext context, QCodeElementCollection<IQCodeMarkState> collection)
        {
            context.Initializer.SetActionmarkStateSection(collection);
        }
    }
}
