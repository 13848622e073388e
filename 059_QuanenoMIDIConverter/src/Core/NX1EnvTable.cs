/*
 * Builds the NX1 envelope for one patch through NX1SubPatchTable.EnvelopeConvert and stores its
 * ROM size; NX1PatchTable.EnvAddress reads Address from here.
 */
namespace Quaneno.MIDIConverter.Core;

internal class NX1EnvTable : AbstractEnvTable<NX1QMidiConfig>
{
    internal long Address { get; set; }

    internal NX1EnvTable(PatchTypeContentPair patchContentPair, NX1QMidiConfig config) : base(patchContentPair, config) { }

    protected override void ExportEnXFile(EnvConfigure envConfigure)
    {
        var convert = NX1SubPatchTable.EnvelopeConvert(PatchContentPair.PatchContent, envConfigure);
        PatchContentPair.PatchContent.EnvlopeRomSizeinByte = convert.EnvelopeRomSize;
    }
}
