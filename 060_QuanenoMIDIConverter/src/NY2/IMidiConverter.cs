/*
 * Converter contract that extends IConverter with three more members: a T2x conversion entry, a
 * TriedConvert that works from an in-memory encode stream with a patch setting for each of
 * channels 0 and 1 and a cancellation token, and a check of whether a tone file is supported.
 */
using System.Threading;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.NY2
{
    internal interface IMidiConverter : IConverter
    {
        MelodyEncodeResult T2xConverter(MelodyEncodingConfigure configure);

        MelodyEncodeResult TriedConvert(EncodeFileMemoryStream stream,
                                        PatchSettingType encodeCh0NodePatch,
                                        PatchSettingType encodeCh1NodePatch,
                                        CancellationToken token);

        ToneMelodyFileSupportResult VerifyFileSupportResult(ToneMelodyFileConfig fileConfig);
    }
}
