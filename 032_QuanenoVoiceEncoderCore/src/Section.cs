/*
 * Wraps an optional IGuiVoiceSection and forwards nearly every member to it with null-safe
 * defaults. A Voice section is built around a wrapped item. Mute and MixCtrl sections come from
 * the internal constructor and have no item, so they report defaults and ignore writes.
 */
using System;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core.Factory;
namespace Quaneno.VoiceEncoder.Core
{
    public class Section : IGuiVoiceSection
    {
        #region 属性

        public IGuiVoiceSection Itme { get; }

        #endregion 属性

        #region 构造函数

        /// <summary>
        /// Chains to the internal constructor, so any section wrapping an item is typed Voice.
        /// </summary>
        public Section(IGuiVoiceSection section) : this(SectionType.Voice)
        {
            Itme = section;
        }

        /// <summary>
        /// Leaves Itme null, so every forwarded member returns its fallback.
        /// </summary>
        internal Section(SectionType sectionType)
        {
            SectionType = sectionType;
        }

        #endregion 构造函数


        #region IGuiVoiceSection 实现

        public string Label => Itme?.Label;

        public int Index => Itme?.Index ?? 0;

        /// <summary>
        /// Without an item or audio format this is 0.
        /// </summary>
        public int SampleRate => RawAudioSource?.Format?.SamplesPerSecond ?? default;

        /// <summary>
        /// Mute and MixCtrl show their option text, because they have no file. Other types show the
        /// file name of Path, or an empty string when there is no path.
        /// </summary>
        public string FileName
        {
            get
            {
                switch (SectionType)
                {
                    case SectionType.Mute:
                    case SectionType.MixCtrl:
                        return OptionFactory.GetOptionText(SectionType);
                    default:
                        return string.IsNullOrEmpty(Path?.Value) ? string.Empty : System.IO.Path.GetFileName(Path.Value);
                }
            }
        }

        public SectionType SectionType { get; }

        public IGuiVoiceSectionOption<string> Path => Itme?.Path;

        public IGuiVoiceSectionListOption<VoiceEncodingFactor> Factor => Itme?.Factor;

        public IGuiVoiceSectionListOption<NoiseFilterEqOptimizerType> Optimizer => Itme?.Optimizer;

        public IGuiVoiceSectionOption<bool> Loop => Itme?.Loop;

        public IGuiVoiceSectionListOption<int> QioSignal => Itme?.QioSignal;

        public IGuiVoiceSectionOption<bool> Split => Itme?.Split;

        public IGuiVoiceSectionOption<bool> NoiseFilter => Itme?.NoiseFilter;

        public IGuiVoiceSectionListOption<NY4VoiceFrameSize> FrameSize => Itme?.FrameSize;

        public IGuiVoiceSectionOption<bool> PCT => Itme?.PCT;

        public IGuiVoiceSectionOption<bool> AD5 => Itme?.AD5;

        public IGuiVoiceSectionListOption<VoiceEncodingAlgorithm> Algorithm => Itme?.Algorithm;

        public IGuiVoiceSectionOption<long> BitRate => Itme?.BitRate;

        public IGuiVoiceSectionListOption<VoiceEncodingBandwidth> SubbandBandwidth => Itme?.SubbandBandwidth;

        public IGuiVoiceSectionOption<bool> Mark => Itme?.Mark;

        /// <summary>
        /// Without an item, reads give 0 and writes are dropped.
        /// </summary>
        public long RomSize { get => Itme?.RomSize ?? 0; set { if (Itme is null) return; Itme.RomSize = value; } }

        public IRawAudioSource RawAudioSource => Itme?.RawAudioSource;

        public IGuiVoiceSectionOption<string> Status => Itme?.Status;

        public IEncodedSource EncodedSource => Itme?.EncodedSource;

        /// <summary>
        /// Defaults to true when there is no item.
        /// </summary>
        public bool Editable => Itme?.Editable ?? true;

        /// <summary>
        /// Without an item, reads return the current time, which changes on each call, and writes
        /// are dropped.
        /// </summary>
        public DateTime LastWriteTime { get => Itme?.LastWriteTime ?? DateTime.Now; set { if (Itme is null) return; Itme.LastWriteTime = value; } }

        public void ModifySectionData(IRawAudioSource rawAudioSource)
        {
            Itme?.ModifySectionData(rawAudioSource);
        }

        /// <summary>
        /// Preset so the out value is empty and the result is false when there is no item.
        /// </summary>
        public bool TryToWaveFile(out string tmepFile)
        {
            tmepFile = string.Empty;
            return Itme?.TryToWaveFile(out tmepFile) ?? false;
        }


        public bool SupportDemo(ChipFamily family)
        {
            return Itme?.SupportDemo(family) ?? false;
        }

        #endregion IGuiVoiceSection 实现
    }
}
