/*
 * Binds a patch table to the NY7 classes for tail, head, envelope, pitch and drum pitch tables.
 * The base constructor calls these factory members while it is still running, so they must not use
 * fields of this class.
 */
namespace Quaneno.MIDIConverter.Core
{
    class NY7PatchTable : AbstractPatchTable<NY7QMidiConfig>
    {
        internal NY7PatchTable(AbstractInstrumentTable<NY7QMidiConfig> instrumentTable,
            AbstractInstrument<NY7QMidiConfig> owner, PatchTypeContentPair patchContentPair) : base(instrumentTable, owner, patchContentPair)
        {
        }

        protected override AbstractTailTable<NY7QMidiConfig> GetTailTable(PatchTypeContentPair patchContentPair, NY7QMidiConfig config)
        {
            return new NY7TailTable(patchContentPair, config);
        }

        protected override AbstractHeadTable<NY7QMidiConfig> GetHeadTable(PatchTypeContentPair patchContentPair,
            NY7QMidiConfig config)
        {
            return new NY7HeadTable(patchContentPair, config);
        }

        protected override AbstractEnvTable<NY7QMidiConfig> GetEnvTable(PatchTypeContentPair patchContentPair,
            NY7QMidiConfig config)
        {
            return new NY7EnvTable(patchContentPair, config);
        }

        /// <summary>
        /// The parameter has the base config type because the base class passes
        /// InstrumentTable.Config through unchanged.
        /// </summary>
        protected override AbstractFreqTable GetFreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config)
        {
            return new NY7FreqTable(patchContentPair, config);
        }

        /// <summary>
        /// Each read creates a new drum table, and the base class relies on reading it once per
        /// patch.
        /// </summary>
        protected override AbstractDrumFreqTable GetDrumFreqTable => new NY7DrumFreqTable();
    }
}
