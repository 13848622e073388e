/*
 * Encodes a patch's tail (SR) wave with NX1MidiWaveEncoder and stores the size as
 * TailWaveRomSizeByte, or 0 if the encoder returns null. Address is the settable value that
 * NX1PatchTable.UlawAddress reports.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;
using System.Threading;

namespace Quaneno.MIDIConverter.Core;

internal class NX1TailTable : AbstractTailTable<NX1QMidiConfig>
{
    internal long Address { get; set; }

    internal NX1TailTable(PatchTypeContentPair patchContentPair, NX1QMidiConfig config) : base(patchContentPair, config) { }

    internal override EncodingResult NYXEncodeSR(IOutputStreamProvider outputStreamProvider, bool noiseFilter, CancellationToken cancellationToken)
    {
        var maybeEncodingResult = new NX1MidiWaveEncoder(PatchContentPair.PatchContent, PatchContentPair.PatchContent.Idb2FilePath, noiseFilter).EncodeSR(outputStreamProvider, cancellationToken);
        PatchContentPair.PatchContent.TailWaveRomSizeByte = maybeEncodingResult?.SizeInByte ?? 0;
        return maybeEncodingResult;
    }
}
