/*
 * A sub-patch covers the pitches MinPitch to MaxPitch of an instrument and plays from one WAV
 * source. Sub-patches are chained through PreSubPatch and NextSubPatch. The pitch methods treat
 * the gap between neighbours, from the previous MaxPitch+1 to the next MinPitch-1 or the NY7
 * limits at the ends, as free room. They return 0 when the shift is fully applied and the
 * unapplied remainder at an end; where a neighbour blocks, they return the full request.
 */
using System;
using Quaneno.Core;
using Quaneno.Audio.Core;
using System.Xml.Serialization;
using Quaneno.Audio.Idb2.IdbVisitor;

namespace Quaneno.Audio.Idb2.MetaData
{
    [Serializable]
    public class SubPatch : PatchBase, IIdbElement
    {
        #region Methods

        #region Properties
        public int MinPitch { get; set; }
        public int MaxPitch { get; set; }
        /// <summary>
        /// Difference of the bounds, so 48..59 gives 11.
        /// </summary>
        [XmlIgnore]
        public int PitchRange
        {
            get
            {
                return MaxPitch - MinPitch;
            }
        }
        public int BasePitch { get; set; }

         /// <summary>
         /// A new Id comes from SubPatchIdGenerator on every construction and is not stored, so a
         /// loaded sub-patch gets a fresh one.
         /// </summary>
         [XmlIgnore]
        public int Id { get; private set; }
        #endregion


        #region Methods
        public SubPatch()
        {
            Id = SubPatchIdGenerator.GetId();
        }

        public static SubPatch CreateFromSourceFile(WavSourceFile wavSourceFile, int minPicth,int maxPitch)
        {
            SubPatch subPatch = new SubPatch()
            {
                BasePitch = wavSourceFile.BasePitch,
                HeadAudioSourceEncodeMode = VoiceEncodingFactor.Factor14,
                TailAudioSourceEncodeMode = VoiceEncodingFactor.Factor14,
                SourceFile = wavSourceFile,
                WaveSourceFileName = wavSourceFile.FileName,
                HasLoop = wavSourceFile.HasLoop,
                MinPitch =minPicth,
                MaxPitch =maxPitch,
                LoopStart = wavSourceFile.LoopStartingPoint,
                LoopEnd = wavSourceFile.LoopEndingPoint
            };
            subPatch.UsedWaveMode = wavSourceFile.HasLoop ? SourceWaveMode.HeadTail : SourceWaveMode.HeadOnly;
            subPatch.VibratoFrequency = 1;
            subPatch.VibratoRange = 8;

            // Relies on SourceFile being set in the initializer, since it reads Length when both
            // copied loop points are zero or below.
            subPatch.InitialLoopStartAndEnd();

            return subPatch;
        }

        public void Clone(SubPatch subPatch)
        {
            // Only pitches, encode modes, file name, wave mode and loop fields are copied; Id,
            // links, SourceFile, envelopes and vibrato stay as they are.
            this.MinPitch = subPatch.MinPitch;
            this.MaxPitch = subPatch.MaxPitch;
            this.BasePitch = subPatch.BasePitch;
            this.HeadAudioSourceEncodeMode = subPatch.HeadAudioSourceEncodeMode;
            this.TailAudioSourceEncodeMode = subPatch.TailAudioSourceEncodeMode;
            this.WaveSourceFileName = subPatch.WaveSourceFileName;
            this.UsedWaveMode = subPatch.UsedWaveMode;
            this.HasLoop = subPatch.HasLoop;
            this.LoopStart = subPatch.LoopStart;
            this.LoopEnd = subPatch.LoopEnd;
        }

        public int DecreaseMaxPitch(int times)
        {
            if (times <= 0)
            {
                return 0;
            }

            // The own width is tried first; if it is too narrow, the gap down to the previous
            // patch or NY7MinPitch is added as room.
            int rangeSpace = MaxPitch - MinPitch;

            if (rangeSpace >= times)
            {
                MaxPitch -= times;
                return 0;
            }

            int preLimit = PreSubPatch == null ? Constants.NY7MinPitch : PreSubPatch.MaxPitch + 1;
            rangeSpace += MinPitch - preLimit;

            // Example: Min 50, Max 52 and previous Max 45 give 2 + 4 = 6 room. Lowering by 4 makes
            // Max 48, below Min, so Min follows to 48.
            if (rangeSpace >= times)
            {
                MaxPitch -= times;
                if (MaxPitch < MinPitch)
                {
                    MinPitch = MaxPitch;
                }
                return 0;
            }

            if (PreSubPatch == null)
            {
                // At the lowest patch the room is smaller than times, so MaxPitch drops by all of
                // it and the rest is returned.
                int actualPitch = Math.Min(rangeSpace, times);
                int result = times - actualPitch;
                MaxPitch -= actualPitch;
                if (MaxPitch < MinPitch)
                {
                    MinPitch = MaxPitch;
                }
                return result;
            }

            if (PreSubPatch != null)
            {
                // This patch stays unchanged; the previous patch lowers its MaxPitch by the
                // shortfall, its result is dropped, and times is returned.
                PreSubPatch.DecreaseMaxPitch(times - rangeSpace);
                return times;
            }

            throw new Exception("Should not get here");



        }


        public int IncreaseMinPitch(int times)
        {

            if (times <= 0)
            {
                return 0;
            }


            // Mirrors DecreaseMaxPitch upward: Min 60, Max 62 and next Min 66 give 2 + 3 = 5 room,
            // so raising by 4 makes Min 64 and Max follows to 64.
            int rangeSpace = MaxPitch - MinPitch;

            if (rangeSpace >= times)
            {
                MinPitch += times;
                return 0;
            }

            int nextLimit = NextSubPatch == null ? Constants.NY7MaxPitch : NextSubPatch.MinPitch - 1;
            rangeSpace += nextLimit - MaxPitch;

            if (rangeSpace >= times)
            {
                MinPitch += times;
                if (MaxPitch < MinPitch)
                {
                    MaxPitch = MinPitch;
                }
                return 0;
            }

            if (NextSubPatch == null)
            {
                int actualPitch = Math.Min(rangeSpace, times);
                int result = times - actualPitch;
                MinPitch += actualPitch;
                if (MaxPitch < MinPitch)
                {
                    MaxPitch = MinPitch;
                }
                return result;
            }

            if (NextSubPatch != null)
            {
                // Only the next patch moves, by the shortfall, and times is returned.
                NextSubPatch.IncreaseMinPitch(times - rangeSpace);
                return times;
            }

            throw new Exception("Should not get here");
        }

        public int IncreaseMaxPitch(int times)
        {

            if (times <= 0)
            {
                return 0;
            }

            int rangeSpace = 0;
            int input = times;
            // Only the gap up to the next patch or NY7MaxPitch counts as room; Max 59 with next
            // Min 64 allows up to 4.
            int nextLimit = NextSubPatch == null ? Constants.NY7MaxPitch : NextSubPatch.MinPitch - 1;
            rangeSpace += nextLimit - MaxPitch;

            if (rangeSpace >= times)
            {
                MaxPitch += times;
                return 0;
            }

            if (NextSubPatch == null)
            {
                int actualPitch = Math.Min(rangeSpace, times);
                input -= actualPitch;
                MaxPitch += actualPitch;
                return input;
            }

            // When the next patch blocks the move, nothing changes and no neighbour is asked to
            // move.
            if (NextSubPatch != null)
            {
                return times;
            }

            throw new Exception("Should not get here");

        }

        public int DecreaseMinPitch(int times)
        {
            if (times <= 0)
            {
                return 0;
            }

            int rangeSpace = 0;
            int input = times;
            // Room is the gap down to the previous patch's MaxPitch+1 or NY7MinPitch. The lowest
            // patch stops at that limit and returns the rest, while a blocking previous patch
            // leaves everything unchanged and times is returned.
            int preLimit = PreSubPatch == null ? Constants.NY7MinPitch : PreSubPatch.MaxPitch + 1;
            rangeSpace += MinPitch - preLimit; ;

            if (rangeSpace >= times)
            {
                MinPitch -= times;
                return 0;
            }

            if (PreSubPatch == null)
            {
                int actualPitch = Math.Min(rangeSpace, times);
                input -= actualPitch;
                MinPitch -= actualPitch;
                return input;
            }

            if (PreSubPatch != null)
            {
                return times;
            }

            throw new Exception("Should not get here");

        }

        /// <summary>
        /// Stretches the range to fill the whole gap between its neighbours, or up to the VALRATRA pitch
        /// limits at either end.
        /// </summary>
        public void AutoRange()
        {
            // Previous Max 47 and next Min 60 give 48..59, so the result depends on the
            // neighbours' current bounds.
            int preLimit = PreSubPatch == null ? Constants.NY7MinPitch : PreSubPatch.MaxPitch + 1;
            MinPitch = preLimit;

            int nextLimit = NextSubPatch == null ? Constants.NY7MaxPitch : NextSubPatch.MinPitch - 1;
            MaxPitch = nextLimit;
        }

        internal int CalculatePhValueRange(int basePitch, int systemClock, int channelCount)
        {
            // Uses the basePitch argument rather than the BasePitch property, together with the
            // bound source file's sample rate, so SourceFile must be set.
            return PhValueCalculator.CalculatePhValueRange(basePitch, systemClock, SourceFile.SampleRate, channelCount);
        }

        #endregion

        #region IIdbElement member
        public void Accept(IIdbVisitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion

        #region Object member
        public new string ToString()
        {
            // Declared with new, so it replaces object.ToString only when called through a
            // SubPatch-typed reference.
            return string.Format("Min:{0},Max:{1},Base:{2},Head:{3},Tail{4}", PitchTable.GetPitchStringByInt(MinPitch),
                        PitchTable.GetPitchStringByInt(MaxPitch), PitchTable.GetPitchStringByInt(BasePitch),
                        this.HeadAudioSourceEncodeMode, this.TailAudioSourceEncodeMode);
        }
        #endregion
        #endregion

        #region Nonserialized properties
        /// <summary>
        /// Not stored; CreateSubPatchesRelation sets the links and clears them at both ends.
        /// </summary>
        [XmlIgnore]
        public SubPatch PreSubPatch { get; set; }
        [XmlIgnore]
        public SubPatch NextSubPatch { get; set; }
        #endregion
    }
}
