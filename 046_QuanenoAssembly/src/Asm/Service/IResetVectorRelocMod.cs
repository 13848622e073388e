/*
 * Extends the label hooks with data-word, segment-change and reset entry points that receive
 * source locations, expressions or section names.
 */
namespace Quaneno.Assembly.Asm.Service
{
    using States;

    internal interface IResetVectorRelocMod : IAddLabelHook
    {
        void AddDataWordHook(ISrcLoc srcLoc, IExpression[] exprs);

        void ChangeSegmentHook(string sectionName);

        void Reset();
    }
}
