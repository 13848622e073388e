/*
 * A visitor over an instrument table and its nested parts: the table itself, each instrument, and
 * the patch, frequency, envelope, head and tail tables.
 */
namespace Quaneno.Md2FileConverter {
	internal interface IInstrumentTableVisitor {
		void VisitInstrumentTable(InstrumentTable instTable);
		void VisitInstrument(InstrumentTable.Instrument instrument);
		void VisitPatchTable(InstrumentTable.PatchTable patchTable);
		void VisitFreqTable(InstrumentTable.FreqTable freqTable);
		void VisitEnvTable(InstrumentTable.EnvTable envTable);
		void VisitHeadTable(InstrumentTable.HeadTable headTable);
		void VisitTailTable(InstrumentTable.TailTable tailTable);
	}
}
