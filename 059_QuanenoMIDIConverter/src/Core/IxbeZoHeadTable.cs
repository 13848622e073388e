/*
 * Encodes a patch's head (AD) wave for IxbeZo with IxbeZoMidiWaveEncoder, which reads the patch's
 * Idb2 file, and records the encoded byte size on the patch content. A null encoder result is
 * returned unchanged and records size 0.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;
using System.Threading;

namespace Quaneno.MIDIConverter.Core;

internal class IxbeZoHeadTable : AbstractHeadTable<IxbeZoQMidiConfig>
{
    internal IxbeZoHeadTable(PatchTypeContentPair patchContentPair, IxbeZoQMidiConfig config)
        : base(patchContentPair, config) { }

    public override EncodingResult NYXEncodeAD(IOutputStreamProvider outputStreamProvider, bool noiseFilter, CancellationToken cancellationToken)
    {
        var maybeEncodingResult = new IxbeZoMidiWaveEncoder(PatchContentPair.PatchContent, PatchContentPair.PatchContent.Idb2FilePath, noiseFilter).EncodeAD(outputStreamProvider, cancellationToken);
        PatchContentPair.PatchContent.HeadWaveRomSizeByte = maybeEncodingResult?.SizeInByte ?? 0;
        return maybeEncodingResult;
    }
}
