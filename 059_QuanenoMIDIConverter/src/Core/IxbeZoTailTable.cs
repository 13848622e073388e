/*
 * Encodes a patch's tail (SR) wave for IxbeZo with IxbeZoMidiWaveEncoder over the patch's Idb2
 * file and stores the encoded size as TailWaveRomSizeByte. A null encoder result is returned as is
 * and records size 0.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;
using System.Threading;

namespace Quaneno.MIDIConverter.Core;

internal class IxbeZoTailTable : AbstractTailTable<IxbeZoQMidiConfig>
{
    internal IxbeZoTailTable(PatchTypeContentPair patchContentPair, IxbeZoQMidiConfig config) : base(patchContentPair, config) { }

    internal override EncodingResult NYXEncodeSR(IOutputStreamProvider outputStreamProvider, bool noiseFilter, CancellationToken cancellationToken)
    {
        var maybeEncodingResult = new IxbeZoMidiWaveEncoder(PatchContentPair.PatchContent, PatchContentPair.PatchContent.Idb2FilePath, noiseFilter).EncodeSR(outputStreamProvider, cancellationToken);
        PatchContentPair.PatchContent.TailWaveRomSizeByte = maybeEncodingResult?.SizeInByte ?? 0;
        return maybeEncodingResult;
    }
}
