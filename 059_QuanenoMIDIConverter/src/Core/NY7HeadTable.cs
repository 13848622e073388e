/*
 * Encodes the head part of a patch's waveform with the NY7 encoder and records its ROM size on the
 * patch content.
 */
using System.Threading;
using Quaneno.Audio.Encode;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    class NY7HeadTable : AbstractHeadTable<NY7QMidiConfig>
    {
        internal NY7HeadTable(PatchTypeContentPair patchContentPair, NY7QMidiConfig config) : base(patchContentPair, config)
        {
        }

        public override EncodingResult NYXEncodeAD(IOutputStreamProvider outputStreamProvider, bool noiseFilter,
            CancellationToken cancellationToken)
        {
            var encoder = new NY7MidiWaveEncoder(PatchContentPair.PatchContent, PatchContentPair.PatchContent.Idb2FilePath, noiseFilter);
            var result = encoder.EncodeAD(outputStreamProvider, cancellationToken);
            // A null result is stored as a size of 0 and is still returned to the caller.
            PatchContentPair.PatchContent.HeadWaveRomSizeByte = result?.SizeInByte ?? 0;

            return result;
        }
    }
}
