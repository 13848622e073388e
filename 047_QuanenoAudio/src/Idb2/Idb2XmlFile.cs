/*
 * Holds an IDB2 sound bank in memory and converts it into an Idb3XmlFile. ConvertIdb3XmlFile is
 * the only conversion entry point. It sets a fixed format version and maps the three collections
 * independently: each instrument becomes a patch with one subpatch per source subpatch, each
 * percussion becomes a patch holding exactly one subpatch, and WAV source files become Idb3 source
 * files. The static helpers read only their arguments, with enum values turned into the string
 * names Idb3 uses. Dispose nulls the list properties, so any conversion must happen before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb3;
using Quaneno.Core;
using Range = Quaneno.Audio.Idb2.Range;
using SubPatch = Quaneno.Audio.Idb2.SubPatch;
using Version = System.Version;
using VibratoConfig = Quaneno.Audio.Idb3.VibratoConfig;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    ///     IDB2文件结构
    /// </summary>
    internal class Idb2XmlFile : IDisposable
    {
        /// <summary>
        ///     文件版本
        /// </summary>
        internal Version Version { get; set; }

        /// <summary>
        ///     制作工具
        /// </summary>
        internal string ToolName { get; set; }

        /// <summary>
        ///     制作工具版本
        /// </summary>
        internal Version ToolVersion { get; set; }

        /// <summary>
        ///     文件创建时间
        /// </summary>
        internal DateTime CreateTime { get; set; }

        /// <summary>
        ///     文件修改时间
        /// </summary>
        internal DateTime LastModifyTime { get; set; }

        /// <summary>
        ///     音色集合
        /// </summary>
        internal List<Instrument> Instruments { get; set; }

        /// <summary>
        ///     打击音色集合
        /// </summary>
        internal List<Percussion> Percussions { get; set; }

        /// <summary>
        ///     源文件集合
        /// </summary>
        internal List<SourceFile> SourceFiles { get; set; }

        /// <summary>
        /// Reads the three list properties directly, so it has to run before Dispose. After Dispose
        /// a null list reaches the LINQ Select in the helpers, which throws ArgumentNullException.
        /// </summary>
        internal Idb3XmlFile ConvertIdb3XmlFile()
        {
            var xmlFile = new Idb3XmlFile();
            var version = new Version(2, 0, 0, 0);
            xmlFile.FormatVersion = version;
            xmlFile.Instruments = GetInstruments(Instruments);
            xmlFile.Percussions = GetPercussions(Percussions);
            xmlFile.SourceFiles = GetSourceFiles(SourceFiles);
            return xmlFile;
        }

        private static List<Idb3.Patch> GetInstruments(IEnumerable<Instrument> instruments)
        {
            // Select maps instruments one to one and keeps their input order.
            return instruments.Select(GetInstrument).ToList();
        }

        private static Idb3.Patch  GetInstrument(Instrument instrument)
        {
            var  patch = new  Idb3.Patch  { Name = instrument.Name, Number = instrument.Number };
            foreach (var subPatch in instrument.SubPatches)
            {
                // The instrument name goes along because every subpatch name is built from it.
                patch.SubPatches.Add(GetInstrumentSubPatch(instrument.Name, subPatch));
            }
            return patch;
        }

        /// <summary>
        /// Builds one Idb3 subpatch from an IDB2 subpatch. The name joins the instrument name and
        /// the base pitch, so instrument "Piano" with base pitch 60 gives "Piano_60". All three
        /// pitches are stored as strings through ToString.
        /// </summary>
        private static Idb3.SubPatch GetInstrumentSubPatch(string instName, SubPatch sub)
        {
            // EncodingMode uses a nested initializer without new, so it fills NY7EncodingFactor on
            // the EncodingMode object that the SubPatch already holds. The AD range is split into
            // a one-step attack followed by decay: an ADSectionRange of 3..8 gives Attack 3..4 and
            // Decay 4..8. Any null section range leaves the matching ADSR stage null. VibratoRange
            // becomes Depth.
            return new Idb3.SubPatch
            {
                Name = string.Format("{0}_{1}", instName, sub.BasePitch),
                SynthesizeMode = ConvertSourceWaveMode(sub.UsedWaveMode),
                BasePitch = sub.BasePitch.ToString(),
                MinPitch = sub.MinPitch.ToString(),
                MaxPitch = sub.MaxPitch.ToString(),
                SourceFile = sub.SourceFile.FileName,
                EncodingMode =
                {
                    NY7EncodingFactor =
                        new Idb3.HeadTailEncodingFactor
                        {
                            HeadEncodingFactor = NY7ConvertEncodingFactor(sub.HeadAudioSourceEncodeMode),
                            TailEncodingFactor = NY7ConvertEncodingFactor(sub.TailAudioSourceEncodeMode)
                        }
                },
                LoopRange = new Range(sub.LoopStart, sub.LoopEnd),
                SourceNodes = sub.OriginalAmplitudePoints,
                SynthesizeNodes = sub.SynthesizedAmplitudePoints,
                SynthesizedWavTime = sub.SynthesizedWavTime,
                ADSR = new AdsrSynthesize
                {
                    Attack = sub.ADSectionRange != null ? new Range(sub.ADSectionRange.StartIndex, sub.ADSectionRange.StartIndex + 1) : null,
                    Decay = sub.ADSectionRange != null ? new Range(sub.ADSectionRange.StartIndex + 1, sub.ADSectionRange.EndIndex) : null,
                    Sustain = sub.SustainSectionRange != null ? new Range(sub.SustainSectionRange.StartIndex, sub.SustainSectionRange.EndIndex) : null,
                    Release = sub.ReleaseSectionRange != null ? new Range(sub.ReleaseSectionRange.StartIndex, sub.ReleaseSectionRange.EndIndex) : null

                },
                Vibrato = new VibratoConfig()
                {
                    IsEnabled = sub.HasVibrato,
                    Delay = sub.VibratoDelay,
                    Depth = sub.VibratoRange,
                    Frequency = sub.VibratoFrequency
                }
            };
        }

        /// <summary>
        /// Each percussion maps to its own patch, in input order.
        /// </summary>
        private static List<Idb3.Patch> GetPercussions(IEnumerable<Percussion> percussions)
        {
            return percussions.Select(GetPercussion).ToList();
        }

        /// <summary>
        /// The percussion number is used as both the patch number and the base pitch, and it also
        /// goes into the name, so "Snare" number 38 gives "Snare_38". MinPitch and MaxPitch are
        /// both "0".
        /// </summary>
        private static Idb3.Patch GetPercussion(Percussion per)
        {
            var patch = new Idb3.Patch { Name = per.Name, Number = per.Number };

            // Encoding, loop, amplitude nodes, ADSR and vibrato are mapped exactly as in
            // GetInstrumentSubPatch, including the split of the AD range into a one-step attack
            // followed by decay.
            var subPatch = new Idb3.SubPatch
            {
                Name = string.Format("{0}_{1}", per.Name, per.Number),
                SynthesizeMode = ConvertSourceWaveMode(per.UsedWaveMode),
                BasePitch = per.Number.ToString(),
                MinPitch = Convert.ToString(0),
                MaxPitch = Convert.ToString(0),
                SourceFile = per.SourceFile.FileName,
                EncodingMode =
                {
                    NY7EncodingFactor =
                        new Idb3.HeadTailEncodingFactor
                        {
                            HeadEncodingFactor = NY7ConvertEncodingFactor(per.HeadAudioSourceEncodeMode),
                            TailEncodingFactor = NY7ConvertEncodingFactor(per.TailAudioSourceEncodeMode)
                        }
                },
                LoopRange = new Range(per.LoopStart, per.LoopEnd),
                SourceNodes = per.OriginalAmplitudePoints,
                SynthesizeNodes = per.SynthesizedAmplitudePoints,
                SynthesizedWavTime = per.SynthesizedWavTime,
                ADSR = new AdsrSynthesize
                {
                    Attack = per.ADSectionRange != null ? new Range(per.ADSectionRange.StartIndex, per.ADSectionRange.StartIndex + 1) : null,
                    Decay = per.ADSectionRange != null ? new Range(per.ADSectionRange.StartIndex + 1, per.ADSectionRange.EndIndex) : null,
                    Sustain = per.SustainSectionRange != null ? new Range(per.SustainSectionRange.StartIndex, per.SustainSectionRange.EndIndex) : null,
                    Release = per.ReleaseSectionRange != null ? new Range(per.ReleaseSectionRange.StartIndex, per.ReleaseSectionRange.EndIndex) : null
                },
                Vibrato = new VibratoConfig()
                {
                    IsEnabled = per.HasVibrato,
                    Delay = per.VibratoDelay,
                    Depth = per.VibratoRange,
                    Frequency = per.VibratoFrequency
                }
            };
            patch.SubPatches.Add(subPatch);
            return patch;
        }

        /// <summary>
        /// Only entries whose runtime type is WavSourceFile are converted. Any other SourceFile
        /// subtype is dropped without notice, so the result can be shorter than the input. The name
        /// comes from FileName, the same value subpatches store as SourceFile, which is what links
        /// them.
        /// </summary>
        private static List<Idb3.SourceFile> GetSourceFiles(IEnumerable<Idb2.SourceFile> sourceFiles)
        {
            return sourceFiles.OfType<WavSourceFile>().Select(wav => new Idb3.SourceFile
            {
                Name = wav.FileName,
                SampleRate = wav.SampleRate,
                Length = wav.Length,
                BasePitch = wav.BasePitch.ToString(),
                LoopRange = new Range(wav.LoopStartingPoint, wav.LoopEndingPoint)
            }).ToList();
        }

        /// <summary>
        /// Maps PCM to "PCM" and DPCM to "DPCM". Any other value returns an empty string instead of
        /// throwing.
        /// </summary>
        private static string NY7ConvertEncodingFactor(VoiceEncodingFactor voiceEncodingFactor)
        {
            string encodeName = string.Empty;
            switch (voiceEncodingFactor)
            {
                case VoiceEncodingFactor.PCM:
                    encodeName = "PCM";
                    break;
                case VoiceEncodingFactor.DPCM:
                    encodeName = "DPCM";
                    break;
            }
            return encodeName;
        }

        /// <summary>
        /// The output names differ from the enum names: HeadTail becomes "Head+Tail" and Tail
        /// becomes "TailOnly". Any unlisted value returns an empty string.
        /// </summary>
        private static string ConvertSourceWaveMode(PatchBase.SourceWaveMode sourceWaveMode)
        {
            string name = string.Empty;
            switch (sourceWaveMode)
            {
                case Idb2.PatchBase.SourceWaveMode.HeadOnly:
                    name = "HeadOnly";
                    break;
                case Idb2.PatchBase.SourceWaveMode.HeadTail:
                    name = "Head+Tail";
                    break;
                case Idb2.PatchBase.SourceWaveMode.Tail:
                    name = "TailOnly";
                    break;
            }
            return name;
        }

        #region IDisposable Support

        /// <summary>
        /// Set by the first Dispose call, so later calls skip the clearing.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Only drops the references held by the properties when disposing is true. isDisposed is
        /// set even when disposing is false.
        /// </summary>
        private void Dispose(bool diposing)
        {
            if (!isDisposed)
            {
                if (diposing)
                {
                    Version = null;
                    ToolName = null;
                    ToolVersion = null;
                    Instruments = null;
                    Percussions = null;
                    SourceFiles = null;
                }
            }
            isDisposed = true;
        }

        /// <summary>
        /// After clearing and suppressing finalization, it forces a full garbage collection, so
        /// every call pays for one collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.Collect();
        }
        #endregion
    }
}
