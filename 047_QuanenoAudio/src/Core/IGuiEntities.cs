/*
 * Interfaces that a GUI binds to for one voice section. IGuiVoiceSection groups its settings as
 * option objects. Each option pairs a Value with an Enabled flag, and a list option also exposes
 * the List of choices. The first region mirrors data stored in the RIFF file. The second holds the
 * section's own state, such as its raw and encoded sources, ROM size and status.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Audio.Core
{

    public interface IGuiVoiceSection
    {
        #region mapping Riff data
        string Label { get; }
        int Index { get; }
        IGuiVoiceSectionOption<string> Path { get; }
        IGuiVoiceSectionListOption<VoiceEncodingFactor> Factor { get; }
        IGuiVoiceSectionListOption<NoiseFilterEqOptimizerType> Optimizer { get; }
        IGuiVoiceSectionOption<bool> Loop { get; }
        IGuiVoiceSectionListOption<int> QioSignal { get; }
        IGuiVoiceSectionOption<bool> Split { get; }
        IGuiVoiceSectionOption<bool> NoiseFilter { get; }
        IGuiVoiceSectionListOption<NY4VoiceFrameSize> FrameSize { get; }
        IGuiVoiceSectionOption<bool> PCT { get; }
        IGuiVoiceSectionOption<bool> AD5 { get; }
        IGuiVoiceSectionListOption<VoiceEncodingAlgorithm> Algorithm { get; }
        IGuiVoiceSectionOption<long> BitRate { get; }
        IGuiVoiceSectionListOption<VoiceEncodingBandwidth> SubbandBandwidth { get; }
        #endregion

        #region self not mapping
        IGuiVoiceSectionOption<bool> Mark { get; }
        /// <summary>
        /// RomSize and LastWriteTime are the only members with setters here. Every option changes
        /// through its own Value and Enabled setters instead.
        /// </summary>
        long RomSize { get; set; }
        IRawAudioSource RawAudioSource { get; }
        IEncodedSource EncodedSource { get; }
        bool Editable { get; }
        IGuiVoiceSectionOption<string> Status { get; }
        System.DateTime LastWriteTime { get; set; }
        void ModifySectionData(IRawAudioSource rawAudioSource);
        bool TryToWaveFile(out string tmepFile);
        bool SupportDemo(ChipFamily family);
        #endregion
    }

    public interface IGuiVoiceSectionOption<T>
    {
        T Value { get; set; }
        bool Enabled { get; set; }
    }

    public interface IGuiVoiceSectionListOption<T> : IGuiVoiceSectionOption<T>
    {
        List<T> List { get; }
    }
}
