/*
 * Provides the NY6 versions of the converter's factory hooks. The instrument table and the
 * outputter create NY6 instruments, and their patch tables create NY6 head, tail, envelope and
 * frequency tables. Head and tail tables encode the patch wave with NY6MidiWaveEncoder, and the
 * envelope table converts adjusted envelope points with En6Convert. Each of these three writes its
 * ROM size back onto the shared PatchContent. Frequency tables compute pitch values through
 * PhValueCalculator with fixed NY6 arguments.
 */
using Quaneno.Audio.Encode;
using Quaneno.QFile;
using Quaneno.Audio.Idb2;
using System.IO;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    #region frequency table

    internal class NY6DrumFreqTable : AbstractDrumFreqTable
    {
        /// <summary>
        /// Reads the sub patch's base pitch and its resample rate for the NY6 family, then passes
        /// the fixed arguments 2, 2000000 and false to CalculatePhValue.
        /// </summary>
        protected override int CalculateTimeCounterValueOfFreqTable(int pitch, bool usePitchBend, SubPatchDataBase subPatch)
        {
            int basePitch = subPatch.BasePitch;
            int resamplingRate = Services.GetResampleRate(subPatch, ChipFamily);
            return PhValueCalculator.CalculatePhValue(pitch, basePitch, resamplingRate, 2, 2000000, false);
        }

        /// <summary>
        /// ChipFamily selects the resample rate that GetResampleRate returns.
        /// </summary>
        protected override ChipFamily ChipFamily { get; } = ChipFamily.NY6;
    }

    internal class NY6FreqTable : AbstractFreqTable
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.NY6;

        public NY6FreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config) :
            base(patchContentPair, config)
        {

        }

        protected override int CalculateTimeCounterValueOfFreqTable(int pitch, bool usePitchBend, SubPatchDataBase subPatch)
        {

            int basePitch = subPatch.BasePitch;
            int resamplingRate = Services.GetResampleRate(subPatch, ChipFamily);
            // Uses the same arguments as NY6DrumFreqTable, so a drum table and a melodic table
            // give the same value for the same pitch and sub patch.
            return PhValueCalculator.CalculatePhValue(pitch, basePitch, resamplingRate, 2, 2000000, false);

        }
    }

    internal class NY6FreqTableCollection : AbstractFreqTableCollection
    {
        protected override AbstractDrumFreqTable GetDrumFreqTable
        {
            // A new drum table is built on each read; the base constructor reads this once to fill
            // DrumFreqTable.
            get { return new NY6DrumFreqTable(); }
        }
    }

    #endregion

    #region instrument

    internal class NY6InstrumentTableExporter : AbstractInstrumentTableExporter<NY6QMidiConfig>
    {
        internal NY6InstrumentTableExporter(Stream stream) : base(stream) { }

        internal override void Export(IOutputStreamProvider outputStreamProvider, 
            AbstractInstrumentTable<NY6QMidiConfig> instTable, NY6QMidiConfig config, IProgressHandler handler)
        {
            // The visitor writes to both the output provider and this exporter's Stream. It is
            // disposed once the whole table has been visited, and also when visiting throws.
            using (NY6InstrumentTableVisitor visitor = new NY6InstrumentTableVisitor(outputStreamProvider, this.Stream, config))
            {
                visitor.VisitInstrumentTable(instTable, handler);
            }
        }
    }

    internal class NY6InstrumentTable : AbstractInstrumentTable<NY6QMidiConfig>
    {
        internal NY6InstrumentTable(IPatchCollection patches, NY6QMidiConfig config) : base(patches, config)
        {
        }
        protected override AbstractFreqTableCollection GetFreqTableCollection
        {
            // Each read builds a new, empty NY6FreqTableCollection.
            get { return new NY6FreqTableCollection(); }
        }

        protected override AbstractInstrument<NY6QMidiConfig> GetInstrument(AbstractInstrumentTable<NY6QMidiConfig> instrumentTable, IdbFileV2Patch patch)
        {
            return new NY6Instrument(instrumentTable, patch);
        }

        protected override AbstractInstrumentTableExporter<NY6QMidiConfig> GetInstrumentTableExporter(Stream stream)
        {
            return new NY6InstrumentTableExporter(stream);
        }
    }
    internal class NY6InstrumentTableOutputter : AbstractInstrumentTableOutputter<NY6QMidiConfig>
    {
        internal NY6InstrumentTableOutputter(IPatchCollection usedPatches, IConvertedMidiInfo midiInfo, NY6QMidiConfig config)
            : base(usedPatches, midiInfo, config) { }
        /// <summary>
        /// The outputter's only NY6-specific step is building an NY6InstrumentTable from the
        /// patches and config.
        /// </summary>
        protected override AbstractInstrumentTable<NY6QMidiConfig> GetInstrumentTable(IPatchCollection patches, NY6QMidiConfig config)
        {
            return new NY6InstrumentTable(patches, config);
        }
    }

    internal class NY6Instrument : AbstractInstrument<NY6QMidiConfig>
    {
        internal NY6Instrument(AbstractInstrumentTable<NY6QMidiConfig> instrumentTable, IdbFileV2Patch patch) : base(instrumentTable, patch) { }
        /// <summary>
        /// Every patch table of an NY6 instrument is an NY6PatchTable, whether the patch is
        /// percussion or melodic.
        /// </summary>
        protected override AbstractPatchTable<NY6QMidiConfig> GetPatchTable(AbstractInstrumentTable<NY6QMidiConfig> instrumentTable, AbstractInstrument<NY6QMidiConfig> owner, PatchTypeContentPair patchContentPair)
        {
            return new NY6PatchTable(instrumentTable, owner, patchContentPair);
        }
    }

    internal class NY6PatchTable : AbstractPatchTable<NY6QMidiConfig>
    {
        internal NY6PatchTable(AbstractInstrumentTable<NY6QMidiConfig> instrumentTable, AbstractInstrument<NY6QMidiConfig> owner, PatchTypeContentPair patchContentPair) :
            base(instrumentTable, owner, patchContentPair) { }
        protected override AbstractTailTable<NY6QMidiConfig> GetTailTable(PatchTypeContentPair patchContentPair, NY6QMidiConfig config)
        {
            return new NY6TailTable(patchContentPair, config);
        }

        protected override AbstractHeadTable<NY6QMidiConfig> GetHeadTable(PatchTypeContentPair patchContentPair, NY6QMidiConfig config)
        {
            return new NY6HeadTable(patchContentPair, config);
        }

        protected override AbstractEnvTable<NY6QMidiConfig> GetEnvTable(PatchTypeContentPair patchContentPair, NY6QMidiConfig config)
        {
            return new NY6EnvTable(patchContentPair, config);
        }
        /// <summary>
        /// Unlike the other hooks, this one takes the base config type, matching NY6FreqTable's
        /// constructor.
        /// </summary>
        protected override AbstractFreqTable GetFreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config)
        {
            return new NY6FreqTable(patchContentPair, config);
        }
        /// <summary>
        /// Like NY6FreqTableCollection, this returns a new drum table on each read.
        /// </summary>
        protected override AbstractDrumFreqTable GetDrumFreqTable
        {
            get { return new NY6DrumFreqTable(); }
        }
    }

    #endregion

    #region envelope

    internal class NY6EnvTable : AbstractEnvTable<NY6QMidiConfig>
    {
        internal NY6EnvTable(PatchTypeContentPair patchContentPair, NY6QMidiConfig config) :
            base(patchContentPair, config) { }
        protected override void ExportEnXFile(
            EnvConfigure envConfigure)
        {
            // The three point lists start empty. AdjustEnvelopeDataPoint fills them from the patch
            // content and envConfigure, and En6Convert takes them in the same order.
            List<EnvRawData> dataPoint = new List<EnvRawData>();
            List<EnvRawData> exDataPoint = new List<EnvRawData>();
            List<EnvRawData> loopDataPoint = new List<EnvRawData>();

            Services.AdjustEnvelopeDataPoint(
                PatchContentPair.PatchContent,
                ref dataPoint,
                ref exDataPoint,
                ref loopDataPoint,
                envConfigure);

            En6Convert converter = new En6Convert(dataPoint, exDataPoint, loopDataPoint, envConfigure);
            converter.ConvertToEnvelope();

            // EnvelopeRomSize is read only after ConvertToEnvelope has run. It is stored on the
            // shared PatchContent, where the head and tail tables store their sizes too.
            PatchContentPair.PatchContent.EnvlopeRomSizeinByte = converter.EnvelopeRomSize;
        }

    }

    #endregion

    #region head wave

    internal class NY6HeadTable : AbstractHeadTable<NY6QMidiConfig>
    {
        internal NY6HeadTable(PatchTypeContentPair patchContentPair, NY6QMidiConfig config) :
            base(patchContentPair, config) { }
        public override EncodingResult NYXEncodeAD(IOutputStreamProvider outputStreamProvider,
            bool noiseFilter, System.Threading.CancellationToken cancellationToken)
        {
            // A new encoder is built on each call from the patch content, its Idb2FilePath and the
            // noise filter flag; EncodeAD produces the head wave.
            EncodingResult result =
                new NY6MidiWaveEncoder(PatchContentPair.PatchContent, PatchContentPair.PatchContent.Idb2FilePath, noiseFilter).
                    EncodeAD(outputStreamProvider, cancellationToken);
            // A null result records a head size of 0 and is returned as is.
            PatchContentPair.PatchContent.HeadWaveRomSizeByte = result == null ? 0 : result.SizeInByte;
            return result;
        }
    }

    #endregion

    #region tail wave
    internal class NY6TailTable : AbstractTailTable<NY6QMidiConfig>
    {
        internal NY6TailTable(PatchTypeContentPair patchContentPair, NY6QMidiConfig config) :
            base(patchContentPair, config)
        { }
        internal override EncodingResult NYXEncodeSR(IOutputStreamProvider outputStreamProvider,
            bool noiseFilter, System.Threading.CancellationToken cancellationToken)
        {
            // Uses the same encoder setup as the head table, but EncodeSR produces the tail wave.
            // Its size goes to TailWaveRomSizeByte, or 0 when the result is null.
            EncodingResult result =
                new NY6MidiWaveEncoder(PatchContentPair.PatchContent, PatchContentPair.PatchContent.Idb2FilePath, noiseFilter).
                    EncodeSR(outputStreamProvider, cancellationToken);
            PatchContentPair.PatchContent.TailWaveRomSizeByte = result == null ? 0 : result.SizeInByte;
            return result;
        }
    }
    #endregion
}
