/*
 * Visitor over the parts of an instrument table, with one method per table kind. T, K and V are
 * contravariant, so a visitor written for base table types can serve where more derived ones are
 * required, while U is invariant. Only VisitInstrumentTable takes a progress handler.
 */
using Quaneno.Core;
namespace Quaneno.MIDIConverter.Core {
    //楽器テーブル内のテーブルを訪問するVisit
    internal interface IInstrumentTableVisitor<in T, in K, in V, U> where T : AbstractHeadTable<U> where K : AbstractTailTable<U> where V : AbstractEnvTable<U> where U : AbstractQMidiConfig {
        void VisitInstrumentTable(AbstractInstrumentTable<U> instTable, IProgressHandler handler);
        void VisitInstrument(AbstractInstrument<U> instrument);
        void VisitPatchTable(AbstractPatchTable<U> patchTable);
        void VisitEnvTable(V envTable);
        void VisitHeadTable(T headTable);
        void VisitTailTable(K tailTable);
        void VisitDrumFreqTable(AbstractDrumFreqTable drumFreqTable);
        void VisitFreqTable(AbstractFreqTable freqTable);
    }
}
