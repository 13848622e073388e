/*
 * Encodes the tail part of a patch's waveform with the NY7 encoder and records its ROM size on the
 * patch content.
 */
using System.Threading;
using Quaneno.Audio.Encode;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    class NY7TailTable : AbstractTailTable<NY7QMidiConfig>
    {
        internal NY7TailTable(PatchTypeContentPair patchContentPair, NY7QMidiConfig config) : base(patchContentPair, config)
        {
        }

        internal override EncodingResult NYXEncodeSR(IOutputStreamProvider outputStreamProvider, bool noiseFilter,
            CancellationToken cancellationToke)
        {
            var encoder = new NY7MidiWaveEncoder(PatchContentPair.PatchContent, PatchContentPair.PatchContent.Idb2FilePath, noiseFilter);
            var result = encoder.EncodeSR(outputStreamProvider, cancellationToke);
            // A null result is stored as a size of 0, but AbstractTailTable.Export then fails when
            // it reads result.Code.
            PatchContentPair.PatchContent.TailWaveRomSizeByte = result?.SizeInByte ?? 0;

            return result;
        }
    }
}
