/*
 * Shared data of a sub-patch or percussion: head and tail encode modes, loop points, envelope
 * point lists with inclusive index ranges for the AD, sustain and release sections, and vibrato
 * settings. Properties marked XmlIgnore are not stored and are filled in by code after loading.
 * AdjustEnvelopeDataPoint cuts the synthesized envelope into the three sections as integer points.
 * The En7 and En6 methods hand those sections to a converter and keep the resulting ROM size.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Audio.Core;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Quaneno.Audio.Idb2.MetaData
{
    public abstract class PatchBase
    {
        #region Enum
        public enum SourceWaveMode
        {
            [Description("Head Only")]
            HeadOnly = 0,
            [Description("Head+Tail")]
            HeadTail = 1,
            [Description("Tail Only")]
            Tail = 2
        }
        #endregion

        #region Constructor
        protected PatchBase()
        {
            // Vibrato starts off, with frequency 6, range 4 and no delay;
            // SubPatch.CreateFromSourceFile overrides frequency and range.
            HasVibrato = false;
            VibratoFrequency = 6;
            VibratoRange = 4;
            VibratoDelay = 0.0f;
        }
        #endregion

        #region properties
        public VoiceEncodingFactor HeadAudioSourceEncodeMode { get; set; }
        public VoiceEncodingFactor TailAudioSourceEncodeMode { get; set; }
        public SourceWaveMode UsedWaveMode { get; set; }

        public bool HasLoop { get; set; }
        public int LoopStart { get; set; }
        public int LoopEnd { get; set; }

        public string WaveSourceFileName { get; set; }

        public List<AmplitudeNode> DefaultOriginalAmplitudePoints { get; set; }
        public List<AmplitudeNode> OriginalAmplitudePoints { get; set; }


        public List<AmplitudeNode> DefaultSynthesizedAmplitudePoints { get; set; }
        public List<AmplitudeNode> SynthesizedAmplitudePoints { get; set; }

        /// <summary>
        /// start index and end index include
        /// </summary>
        public SectionRange ADSectionRange { get; set; }

        /// <summary>
        /// start index and end index include
        /// </summary>
        public SectionRange SustainSectionRange { get; set; }

        /// <summary>
        /// start index and end index include
        /// </summary>
        public SectionRange ReleaseSectionRange { get; set; }

        public bool HasVibrato { get; set; }
        public int VibratoFrequency { get; set; }
        public int VibratoRange { get; set; }
        public double VibratoDelay { get; set; }
        public double SynthesizedWavTime { get; set; }


        #region generate by program
        /// <summary>
        /// Not stored: after loading, IdbInitialVisitor binds SourceFile by WaveSourceFileName.
        /// </summary>
        [XmlIgnore]
        public SourceFile SourceFile { get; set; }
        [XmlIgnore]
        public int En7RomSizeinByte { get; set; }
        [XmlIgnore]
        public bool PatchIsDirty { get; set; }
        #endregion
        #endregion

        #region 
        public EnvelopeMode Mode { get; set; }
        public TimeRange ReleaseRange { get; set; }
        #endregion

        #region Methods
        internal void AdjustEnvelopeDataPoint(ref List<EnvRawData> headData, ref List<EnvRawData> sustainData, ref List<EnvRawData> releaseData)
        {
            // The caller's lists are emptied first, so they end up holding only this patch's
            // points.
            headData.Clear();
            sustainData.Clear();
            releaseData.Clear();

            if (this.SynthesizedAmplitudePoints == null)
            {
                this.SynthesizedAmplitudePoints = new List<AmplitudeNode>();
            }
            // A head-only patch with no envelope gets a flat 100 percent line from time 0 to the
            // file length converted to time. This needs SourceFile set, and the two points stay in
            // SynthesizedAmplitudePoints afterwards; tmpEnv below is that same list.
            if ((this.SynthesizedAmplitudePoints.Count == 0) && (this.UsedWaveMode == SourceWaveMode.HeadOnly))
            {
                SynthesizedAmplitudePoints.Add(new AmplitudeNode(0, 100));
                SynthesizedAmplitudePoints.Add(new AmplitudeNode(UtilityMethod.SampleToTime(this.SourceFile.Length, this.SourceFile.SampleRate), 100));
            }
            List<AmplitudeNode> tmpEnv = SynthesizedAmplitudePoints;
            if (ADSectionRange != null)
            {
                // The head section skips the point at StartIndex, while sustain and release
                // include theirs; an AD range of 0..2 yields points 1 and 2. Every index must lie
                // inside the list or the indexer throws, and Time and Percentage are truncated to
                // int.
                for (int i = ADSectionRange.StartIndex + 1; i <= ADSectionRange.EndIndex; i++)
                {
                    headData.Add(new EnvRawData((int)tmpEnv[i].Time, (int)tmpEnv[i].Percentage));
                }
            }

            if (SustainSectionRange != null)
            {
                for (int i = SustainSectionRange.StartIndex; i <= SustainSectionRange.EndIndex; i++)
                {
                    sustainData.Add(new EnvRawData((int)tmpEnv[i].Time, (int)tmpEnv[i].Percentage));
                }
            }
            if (ReleaseSectionRange != null)
            {
                for (int i = ReleaseSectionRange.StartIndex; i <= ReleaseSectionRange.EndIndex; i++)
                {
                    releaseData.Add(new EnvRawData((int)tmpEnv[i].Time, (int)tmpEnv[i].Percentage));
                }
            }
        }

        internal void ToEn7FirmwareFormater(string filePath)
        {
            List<EnvRawData> headData = new List<EnvRawData>();
            List<EnvRawData> sustainData = new List<EnvRawData>();
            List<EnvRawData> releaseData = new List<EnvRawData>();

            // The converter receives the three sections, the wave mode and the output path, and
            // ConvertToEnvelope must run before EnvelopeRomSize is read.
            this.AdjustEnvelopeDataPoint(ref headData, ref sustainData, ref releaseData);
            En7Convert en7Convert = new En7Convert(this.UsedWaveMode, headData, sustainData, releaseData, filePath);

            en7Convert.ConvertToEnvelope();
            En7RomSizeinByte = en7Convert.EnvelopeRomSize;
        }
        internal void ToEn6FirmwareFormater(string filePath)
        {
            List<EnvRawData> headData = new List<EnvRawData>();
            List<EnvRawData> sustainData = new List<EnvRawData>();
            List<EnvRawData> releaseData = new List<EnvRawData>();

            this.AdjustEnvelopeDataPoint(ref headData, ref sustainData, ref releaseData);
            En6Convert en6Convert = new En6Convert(this.UsedWaveMode, headData, sustainData, releaseData, filePath);

            en6Convert.ConvertToEnvelope();
            // The En6 size is written to the same En7RomSizeinByte property.
            En7RomSizeinByte = en6Convert.EnvelopeRomSize;
        }

        public void InitialLoopStartAndEnd()
        {
            // Only when neither loop point is positive is the loop set to the whole file; for
            // example, Length 1000 gives 0..999. A start or end that is already set is left alone,
            // and SourceFile must be non-null here.
            if (LoopStart <= 0 && LoopEnd <= 0)
            {
                LoopStart = 0;
                LoopEnd = SourceFile.Length - 1;
            }
        }

        #endregion
    }
}
