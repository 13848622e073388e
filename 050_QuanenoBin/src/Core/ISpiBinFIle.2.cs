/*
 * Exposes step tables keyed by table type, plus voice and mute sections.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    internal interface ISpiBinFIle
    {
        Dictionary<StepTableType, List<IStep>> Sentences { get; }
        List<SpiVoiceSection> VoiceSections { get; }
        List<MuteSection> MuteSections { get; }
    }
}
