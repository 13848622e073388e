/*
 * Builds the IxbeZo envelope for one patch: Services.AdjustEnvelopeDataPoint fills three empty
 * lists for attack, sustain and release from the patch content. The lists then go to En6Convert,
 * and once ConvertToEnvelope has run its ROM size is stored back on the patch content.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core;

internal class IxbeZoEnvTable : AbstractEnvTable<IxbeZoQMidiConfig>
{
    internal IxbeZoEnvTable(PatchTypeContentPair patchContentPair, IxbeZoQMidiConfig config) : base(patchContentPair, config) { }

    protected override void ExportEnXFile(EnvConfigure envConfigure)
    {
        List<EnvRawData> attack = new();
        List<EnvRawData> sustain = new();
        List<EnvRawData> release = new();

        Utils.Services.AdjustEnvelopeDataPoint(PatchContentPair.PatchContent, ref attack, ref sustain, ref release, envConfigure);

        var convert = new En6Convert(attack, sustain, release, envConfigure);
        convert.ConvertToEnvelope();
        PatchContentPair.PatchContent.EnvlopeRomSizeinByte = convert.EnvelopeRomSize;
    }

}
