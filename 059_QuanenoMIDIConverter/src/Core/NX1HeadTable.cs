/*
 * Encodes a patch's head (AD) wave with NX1MidiWaveEncoder and stores its size as
 * HeadWaveRomSizeByte, or 0 when the encoder returns null. Address is the settable value that
 * NX1PatchTable.PcmAddress reports.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;
using System.Threading;

namespace Quaneno.MIDIConverter.Core;

internal class NX1HeadTable : AbstractHeadTable<NX1QMidiConfig>
{
    internal long Address { get; set; }

    internal NX1HeadTable(PatchTypeContentPair patchContentPair, NX1QMidiConfig config)
        : base(patchContentPair, config) { }

    public override EncodingResult NYXEncodeAD(IOutputStreamProvider outputStreamProvider, bool noiseFilter, CancellationToken cancellationToken)
    {
        var maybeEncodingResult = new NX1MidiWaveEncoder(PatchContentPair.PatchContent, PatchContentPair.PatchContent.Idb2FilePath, noiseFilter).EncodeAD(outputStreamProvider, cancellationToken);
        PatchContentPair.PatchContent.HeadWaveRomSizeByte = maybeEncodingResult?.SizeInByte ?? 0;
        return maybeEncodingResult;
    }
}
