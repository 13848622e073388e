/*
 * Gathers extension helpers used across the converter: per-chip-family factories for MIDI
 * converters, convert configs and encoding settings, pitch-name and octave arithmetic over a
 * PitchCollection, ADSR envelope extraction from a sub-patch's amplitude nodes, loop-based
 * resample rules, and bit and pitch-wheel conversions. The QMidi helpers form a round trip.
 * GetQmdFileConfig wraps a chip-specific QMidi config in its Qmd file config, GetQMidiConfig
 * unwraps it again, and GetConvertQmdFileConfig re-types the wrapper. GetResampleRate builds a
 * ResampleConfig and defers to GetResampleInfo, and TimerSourceCalculator relies on
 * SampleRateConvert for its target rates.
 */
using Quaneno.Audio;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using static Quaneno.Util.ObjectUtils;
using HeadTailEncodingFactor = Quaneno.MIDIConverter.Core.HeadTailEncodingFactor;
using PitchFreqTable = Quaneno.MIDIConverter.Core.PitchFreqTable;

namespace Quaneno.MIDIConverter.Utils
{
    internal static class Services
    {
        /// <summary>
        /// Builds a new PitchCollection on every access, so each lookup below works on a fresh
        /// instance, including every step of the loop in GetSourcePitch. Each entry is read as a
        /// pair whose Key is the mapping code and whose Value is the pitch text.
        /// </summary>
        private static PitchCollection Pitchs => new PitchCollection();

        /// <summary>
        /// Only IxbeZo, NY6 and VALRATRA have a convert config, and VALRATRA gets the NY7 config.
        /// Every other family, NX1 included, throws NotImplementedException.
        /// </summary>
        internal static IMidiConvertConfig GetMidiConvertConfig(this ChipFamily chipFamily)
        {
            switch (chipFamily)
            {
                case ChipFamily.IxbeZo:
                {
                    return new IxbeZoMidiConvertConfig();
                }
                case ChipFamily.NY6:
                {
                    return new NY6MidiConvertConfig();
                }
                case ChipFamily.VALRATRA:
                {
                    return new NY7MidiConvertConfig();
                }
                default:
                    throw new NotImplementedException(string.Format("Not implement midi config for {0}", chipFamily));
            }
        }

        /// <summary>
        /// Clears the three output lists and refills them from subPatchDataBase.SynthesizeNodes:
        /// nodes in the Decay range go to headData, Sustain to sustainData and Release to
        /// releaseData. Each range is copied from StartIndex to EndIndex inclusive, with Time and
        /// Percentage truncated to int. A range that is null, or whose StartIndex equals its
        /// EndIndex, leaves its list empty. The index ranges are not checked against the length of
        /// the node list.
        /// </summary>
        internal static void AdjustEnvelopeDataPoint(this SubPatchDataBase subPatchDataBase, ref List<EnvRawData> headData, ref List<EnvRawData> sustainData, ref List<EnvRawData> releaseData, EnvConfigure envConfigure)
        {
            headData.Clear();
            sustainData.Clear();
            releaseData.Clear();

            // A head-only sub-patch with no nodes gets a flat 100 percent envelope running from
            // time 0 to the end of its source sample. This writes into the sub-patch itself, so
            // later calls see these two nodes and do not add them again.
            if (subPatchDataBase.SynthesizeNodes.Count == 0 && subPatchDataBase.UsedWaveMode == SourceWaveMode.HeadOnly)
            {
                subPatchDataBase.SynthesizeNodes.Add(
                    new Quaneno.Audio.Idb2.AmplitudeNode(0,
                        100,
                        AmplitudeNodeType.Line));
                subPatchDataBase.SynthesizeNodes.Add(
                    new Quaneno.Audio.Idb2.AmplitudeNode(
                        MidiEventHelper.SampleToTime(
                            subPatchDataBase.SourceFileInfo.Length,
                            subPatchDataBase.SourceFileInfo.SampleRate),
                        100, AmplitudeNodeType.Line));
            }

            var sourceNodeLine = subPatchDataBase.SynthesizeNodes;
            if (subPatchDataBase.ADSR.Decay != null &&
                subPatchDataBase.ADSR.Decay.StartIndex !=
                subPatchDataBase.ADSR.Decay.EndIndex)
            {
                for (var index = subPatchDataBase.ADSR.Decay.StartIndex;
                    index <= subPatchDataBase.ADSR.Decay.EndIndex;
                    index++)
                {
                    headData.Add(new EnvRawData((int)sourceNodeLine[index].Time,
                        (int)sourceNodeLine[index].Percentage));
                }
            }

            if (subPatchDataBase.ADSR.Sustain != null &&
                subPatchDataBase.ADSR.Sustain.StartIndex !=
                subPatchDataBase.ADSR.Sustain.EndIndex)
            {
                var start = subPatchDataBase.ADSR.Sustain.StartIndex;
                var end = subPatchDataBase.ADSR.Sustain.EndIndex;

                // A two-node sustain shorter than one EnvelopeTimeBase is stretched: both points
                // keep the start percentage, and the second is placed two time bases after the
                // start. With EnvelopeTimeBase 4 and nodes at times 100 and 102, the output points
                // are at 100 and 108.
                if (((end - start) == 1) &&
                    (sourceNodeLine[end].Time - sourceNodeLine[start].Time) < envConfigure.EnvelopeTimeBase)
                {
                    sustainData.Add(new EnvRawData((int)sourceNodeLine[start].Time,
                        (int)sourceNodeLine[start].Percentage));
                    sustainData.Add(new EnvRawData((int)sourceNodeLine[start].Time + (int)(envConfigure.EnvelopeTimeBase * 2),
                        (int)sourceNodeLine[start].Percentage));
                }
                else
                {
                    for (var index = subPatchDataBase.ADSR.Sustain.StartIndex;
                        index <= subPatchDataBase.ADSR.Sustain.EndIndex;
                        index++)
                    {
                        sustainData.Add(new EnvRawData((int)sourceNodeLine[index].Time,
                            (int)sourceNodeLine[index].Percentage));
                    }
                }
            }

            if (subPatchDataBase.ADSR.Release != null &&
                subPatchDataBase.ADSR.Release.StartIndex !=
                subPatchDataBase.ADSR.Release.EndIndex)
            {
                for (var index = subPatchDataBase.ADSR.Release.StartIndex;
                    index <= subPatchDataBase.ADSR.Release.EndIndex;
                    index++)
                {
                    releaseData.Add(new EnvRawData((int)sourceNodeLine[index].Time,
                        (int)sourceNodeLine[index].Percentage));
                }
            }
        }

        /// <summary>
        /// Joins the pitch text and the octave, both derived from the same pitch number.
        /// </summary>
        internal static string GetPitchName(this int pitch)
        {
            return $"{GetPitchText(pitch)}{GetOctave(pitch)}";
        }
        /// <summary>
        /// Reverses GetMappingPitch on the code reduced modulo 16. It returns the first collection
        /// key whose mapped Key matches, or -1 when none does. The octave is not recovered, so only
        /// a key from the collection comes back.
        /// </summary>
        internal static int GetSourcePitch(this int mappingPitch)
        {
            foreach (var pitch in Pitchs.Keys)
            {
                if (Pitchs[pitch].Key == mappingPitch % 16)
                {
                    return pitch;
                }
            }

            return -1;

        }
        /// <summary>
        /// Looks up the mapping code for sourcePitch modulo the collection size, so pitches that
        /// differ by a multiple of GetPitchCount share one code.
        /// </summary>
        internal static int GetMappingPitch(this int sourcePitch)
        {
            return Pitchs[sourcePitch % GetPitchCount].Key;

        }
        internal static int GetSFXPitch()
        {
            const int SFX_PITCH = 8;
            return SFX_PITCH;
        }
        /// <summary>
        /// Uses the same modulo lookup as GetMappingPitch but returns the entry's Value text.
        /// </summary>
        internal static string GetPitchText(this int pitch)
        {
            return Pitchs[pitch % GetPitchCount].Value;
        }
        /// <summary>
        /// Divides by the collection size and subtracts one, so pitch numbers below GetPitchCount
        /// give octave -1 and each further block of GetPitchCount pitches adds one.
        /// </summary>
        internal static int GetOctave(this int sourcePitch)
        {
            return (sourcePitch / GetPitchCount) - 1;
        }

        /// <summary>
        /// Divides by a fixed 12 regardless of the collection size, then subtracts 2: note 60 gives
        /// 3, note 24 gives 0 and note 23 gives -1.
        /// </summary>
        internal static int GetFirmwareOctaveIndex(this int noteNumber)
        {
            return noteNumber / 12 - 2;
        }

        internal static int GetPitchCount => Pitchs.Count;

        /// <summary>
        /// Any exception from File.Delete is swallowed, so the caller cannot tell whether the file
        /// was removed.
        /// </summary>
        internal static void SafeDeleteFile(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Picks the per-chip head and tail settings: NY6 reads NY6EncodingFactor, VALRATRA reads
        /// NY7EncodingFactor and NX1 reads NXPEncodingFactor. When that chip's settings are null,
        /// both halves default to NY6_6Bit. Any other family gets a new HeadTailEncodingFactor
        /// whose properties this method leaves unset. Text that ConvertEncodingFactor cannot match
        /// comes back as -1 cast to the enum.
        /// </summary>
        internal static HeadTailEncodingFactor GetEncodingFactor(this EncodingFactor encodingFactor, ChipFamily chipFamily)
        {
            var factor = new HeadTailEncodingFactor();
            switch (chipFamily)
            {
                case ChipFamily.NY6:
                    {
                        factor.HeadEncodingFactor = encodingFactor.NY6EncodingFactor == null ? VoiceEncodingAlgorithm.NY6_6Bit : ConvertEncodingFactor(encodingFactor.NY6EncodingFactor.HeadEncodingFactor);
                        factor.TailEncodingFactor = encodingFactor.NY6EncodingFactor == null ? VoiceEncodingAlgorithm.NY6_6Bit : ConvertEncodingFactor(encodingFactor.NY6EncodingFactor.TailEncodingFactor);
                        break;
                    }
                case ChipFamily.VALRATRA:
                    {
                        factor.HeadEncodingFactor = encodingFactor.NY7EncodingFactor == null ? VoiceEncodingAlgorithm.NY6_6Bit : ConvertEncodingFactor(encodingFactor.NY7EncodingFactor.HeadEncodingFactor);
                        factor.TailEncodingFactor = encodingFactor.NY7EncodingFactor == null ? VoiceEncodingAlgorithm.NY6_6Bit : ConvertEncodingFactor(encodingFactor.NY7EncodingFactor.TailEncodingFactor);
                        break;
                    }
                case ChipFamily.NX1:
                    {
                        factor.HeadEncodingFactor = encodingFactor.NXPEncodingFactor == null ? VoiceEncodingAlgorithm.NY6_6Bit : ConvertEncodingFactor(encodingFactor.NXPEncodingFactor.HeadEncodingFactor);
                        factor.TailEncodingFactor = encodingFactor.NXPEncodingFactor == null ? VoiceEncodingAlgorithm.NY6_6Bit : ConvertEncodingFactor(encodingFactor.NXPEncodingFactor.TailEncodingFactor);
                        break;
                    }
            }

            return factor;
        }

        /// <summary>
        /// Compares the text with each VoiceEncodingAlgorithm member's description and with its
        /// name, in Enum.GetValues order, and returns the first hit. With no match it returns -1
        /// cast to the enum, which callers must handle.
        /// </summary>
        internal static VoiceEncodingAlgorithm ConvertEncodingFactor(string encoding)
        {
            var enums = from VoiceEncodingAlgorithm c in Enum.GetValues(typeof(VoiceEncodingAlgorithm))
                        select c;
            foreach (var enumValue in enums)
            {
                if (enumValue.GetDescription() == encoding ||
                    enumValue.ToString() == encoding)
                {
                    return enumValue;
                }
            }

            return (VoiceEncodingAlgorithm)(-1);
        }


        /// <summary>
        /// 去掉不合法的文件字元
        /// </summary>
        internal static string RegenFileName(this string fileName)
        {
            // Keeps only letters, digits and underscores after a leading underscore seed, so "my
            // song-1.mid" becomes "_mysong1mid". Char.IsLetterOrDigit also accepts non-Latin
            // letters.
            var result = fileName.Where(value => Char.IsLetterOrDigit(value) || value == '_').Aggregate("_",
                (current, c) => current + c);
            if (result.Length > 0)
            {
                return result;
            }

            result = Path.GetRandomFileName();
            return result;
        }


        /// <summary>
        /// Unlike GetMidiConvertConfig, this also covers NX1, and it returns null instead of
        /// throwing for any other family.
        /// </summary>
        internal static IMidiConverter GetMidiConverter(this ChipFamily chipFamily)
        {
            if (chipFamily == ChipFamily.IxbeZo)
                return new IxbeZoMidiConverter();
            if (chipFamily == ChipFamily.NY6)
                return new NY6MidiConverter();
            if (chipFamily == ChipFamily.VALRATRA)
                return new NY7MidiConverter();
            if (chipFamily == ChipFamily.NX1)
                return new NX1MidiConverter();
            return null;
        }

        /// <summary>
        /// Only TELTENIX has a tone converter; every other family gets null.
        /// </summary>
        internal static IToneConverter GetToneConverter(this ChipFamily chipFamily)
        {
            if (chipFamily == ChipFamily.TELTENIX)
                return new TELTENIXToneConverter();
            return null;
        }

        /// <summary>
        /// Builds a MIDI info provider from the bytes with the family's converter and returns its
        /// UsedChannelCount. It returns -1 when the family has no converter or no Case matches. A
        /// null config is replaced by an empty config of the matching family, with an empty file
        /// list and null settings; the NX1 default also carries MaskRomId.ZF40966.
        /// </summary>
        internal static int GetUsedMaxChannel(this ChipFamily chipFamily, byte[] data, string name, AbstractQMidiConfig config)
        {
            var converter = GetMidiConverter(chipFamily);
            if (converter == null)
                return -1;
            AbstractQuanenoMidiFile midiInfoProvider = null;
            Switch(Case<IxbeZoMidiConverter>(localConverter => midiInfoProvider =
                localConverter.GetMidiInfoProvider(new MemoryStream(data), name, config ?? new IxbeZoQMidiConfig(new List<MIDIConverterFileData>(), null, null))),
                Case<NY6MidiConverter>(localConverter => midiInfoProvider =
                    localConverter.GetMidiInfoProvider(new MemoryStream(data), name, config ?? new NY6QMidiConfig(new List<MIDIConverterFileData>(), null, null))),
                Case<NY7MidiConverter>(localConverter => midiInfoProvider =
                    localConverter.GetMidiInfoProvider(new MemoryStream(data), name, config ?? new NY7QMidiConfig(new List<MIDIConverterFileData>(), null, null))),
                Case<NX1MidiConverter>(localConverter => midiInfoProvider =
                   localConverter.GetMidiInfoProvider(new MemoryStream(data), name, config ?? new NX1QMidiConfig(new List<MIDIConverterFileData>(), null, MaskRomId.ZF40966, null))))(converter);
            return midiInfoProvider?.UsedChannelCount ?? -1;
        }

        /// <summary>
        /// Wraps the QMidi config in the Qmd file config of the same family, or returns null when
        /// the config is none of the four handled types.
        /// </summary>
        internal static IQmdFileConfig GetQmdFileConfig(this AbstractQMidiConfig qMidiConfig)
        {
            IQmdFileConfig config = null;
            Switch(Case<IxbeZoQMidiConfig>(localQMidiConfig => config = new IxbeZoQmdConfig(localQMidiConfig)),
                Case<NY6QMidiConfig>(localQMidiConfig => config = new NY6QmdConfig(localQMidiConfig)),
                Case<NY7QMidiConfig>(localQMidiConfig => config = new NY7QmdConfig(localQMidiConfig)),
                Case<NX1QMidiConfig>(localQMidiConfig => config = new NX1QmdConfig(localQMidiConfig)))(qMidiConfig);
            return config;
        }
        
        /// <summary>
        /// Returns the same object typed as IConvertQmdFileConfig when it is an
        /// AbstractQmdFileConfig over one of the four QMidi config types, and null otherwise.
        /// </summary>
        internal static IConvertQmdFileConfig GetConvertQmdFileConfig(this IQmdFileConfig qmdFileConfig)
        {
            IConvertQmdFileConfig config = null;
            Switch(Case<AbstractQmdFileConfig<IxbeZoQMidiConfig>>(localQMidiConfig => config = localQMidiConfig),
                Case<AbstractQmdFileConfig<NY6QMidiConfig>>(localQMidiConfig => config = localQMidiConfig),
                Case<AbstractQmdFileConfig<NY7QMidiConfig>>(localQMidiConfig => config = localQMidiConfig),
                Case<AbstractQmdFileConfig<NX1QMidiConfig>>(localQMidiConfig => config = localQMidiConfig))(qmdFileConfig);
            return config;
        }

        /// <summary>
        /// Unwraps the QMidi config held by a Qmd file config, the reverse of GetQmdFileConfig, and
        /// returns null for unhandled types.
        /// </summary>
        internal static AbstractQMidiConfig GetQMidiConfig(this IQmdFileConfig qmdFileConfig)
        {
            AbstractQMidiConfig config = null;
            Switch(
                Case<AbstractQmdFileConfig<IxbeZoQMidiConfig>>(localQMidiConfig => config = localQMidiConfig.Config),
                Case<AbstractQmdFileConfig<NY6QMidiConfig>>(localQMidiConfig => config                      = localQMidiConfig.Config),
                Case<AbstractQmdFileConfig<NY7QMidiConfig>>(localQMidiConfig => config                      = localQMidiConfig.Config),
                Case<AbstractQmdFileConfig<NX1QMidiConfig>>(localQMidiConfig => config                      = localQMidiConfig.Config))(qmdFileConfig);
            return config;
        }

        /// <summary>
        /// Extracts bits start through end inclusive, moves them down to bit 0, then shifts them
        /// left by shift. With source 180 (binary 10110100), start 2, end 4 and shift 8, the mask
        /// is 11100 and the masked value 10100. Shifting right by 2 gives 101, and shifting left by
        /// 8 gives 1280. A start greater than end gives 0.
        /// </summary>
        internal static int GetBitRangeAndShift(int source, int start, int end, int shift)
        {
            var mask = 0;
            for (var index = start; index <= end; index++)
            {
                mask |= (int)Math.Pow(2, index);
            }

            var target = source & mask;
            return target >> start << shift;
        }

        /// <summary>
        /// Two node lines are equal when they have the same length and each pair, after rounding
        /// away from zero, has identical percentages and times no more than 10 apart. Times 100.4
        /// and 110.6 round to 100 and 111, a gap of 11, so those lines differ.
        /// </summary>
        internal static bool CompareSourceNode(List<Quaneno.Audio.Idb2.AmplitudeNode> aLine, List<Quaneno.Audio.Idb2.AmplitudeNode> bLine)
        {
            if (aLine.Count != bLine.Count)
            {
                return false;
            }

            for (var index = 0; index < aLine.Count; index++)
            {
                var aPercentage = (int)Math.Round(aLine[index].Percentage, MidpointRounding.AwayFromZero);
                var aTime = (int)Math.Round(aLine[index].Time, MidpointRounding.AwayFromZero);
                var bPercentage = (int)Math.Round(bLine[index].Percentage, MidpointRounding.AwayFromZero);
                var bTime = (int)Math.Round(bLine[index].Time, MidpointRounding.AwayFromZero);

                var timeDiffValue = Math.Abs(aTime - bTime);
                if (aPercentage != bPercentage || timeDiffValue > 10)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other text, including null, falls back to
        /// HeadTail.
        /// </summary>
        internal static SourceWaveMode ConvertSourceWaveModeToEnum(string sourceMode)
        {
            var sourceWaveMode = SourceWaveMode.HeadTail;
            switch (sourceMode)
            {

                case "HeadOnly":
                    {
                        sourceWaveMode = SourceWaveMode.HeadOnly;
                        break;
                    }
                case "Head+Tail":
                    {
                        sourceWaveMode = SourceWaveMode.HeadTail;
                        break;
                    }
                case "TailOnly":
                    {
                        sourceWaveMode = SourceWaveMode.TailOnly;
                        break;
                    }
            }

            return sourceWaveMode;
        }

        /// <summary>
        /// Scales sampleRate by the ratio of the two pitches' frequencies from PitchFreqTable,
        /// giving the rate at which a sample recorded at basePitch sounds at sourcePitch. If the
        /// source frequency is twice the base frequency, 8000 becomes 16000. Pitch 24 alone has
        /// 0.003 added to its frequency before the ratio is taken.
        /// </summary>
        internal static double SampleRateConvert(int sourcePitch, int basePitch, int sampleRate)
        {
            var sourceFreq = PitchFreqTable.Freq(sourcePitch);
            if (sourcePitch == 24)
            {
                sourceFreq = sourceFreq + 0.003;
            }
            var baseFreq = PitchFreqTable.Freq(basePitch);
            return (sourceFreq / baseFreq) * sampleRate;
        }

        #region Resample
        /// <summary>
        /// Builds a ResampleConfig from the chip family, the source sample rate and the tail encode
        /// mode. When resampling applies it returns the new rate truncated to int, and otherwise
        /// the unchanged source rate.
        /// </summary>
        internal static int GetResampleRate(this SubPatchDataBase subPatchDataBase, ChipFamily chipFamily)
        {
            var result = GetResampleInfo(subPatchDataBase, new ResampleConfig(chipFamily, subPatchDataBase.SourceFileInfo.SampleRate, subPatchDataBase.TailAudioSourceEncodeMode));
            if (result.IsResample)
                return (int)result.NewSampleRate;
            return subPatchDataBase.SourceFileInfo.SampleRate;
        }

        /// <summary>
        /// 取得重新取樣的新取樣率
        /// </summary>
        internal static double GetResampleRate(int sampleRate, long originalLoopLength, long targetLoopLength)
        {
            // Multiplies in long before dividing, so large lengths do not overflow int. A rate of
            // 16000 with a loop of 103 cut to 100 gives about 15533.98.
            return (sampleRate * targetLoopLength) / (double)originalLoopLength;
        }

        /// <summary>
        /// 得到重新取樣規則
        /// </summary>
        /// <param name="subPatchDataBase">底層資料</param>
        internal static IResampleResult GetResampleInfo(SubPatchDataBase subPatchDataBase, ResampleConfig config)
        {
            // A default ResampleResult, with no rate computed, is returned when there is no loop,
            // the sub-patch is head-only, the mode is None, or the loop already meets the mode's
            // rule.
            if (subPatchDataBase.LoopRange == null)//Type A-1
            {
                return new ResampleResult();
            }
            if (subPatchDataBase.UsedWaveMode == SourceWaveMode.HeadOnly)//Type A-2
            {
                return new ResampleResult();
            }
            if (config.ResampleMode == ResampleMode.None)//Type A-3
            {
                return new ResampleResult();
            }

            // Loop length counts both end indices, so StartIndex 10 and EndIndex 112 give 103.
            var originalLoopLength = subPatchDataBase.LoopRange.EndIndex - subPatchDataBase.LoopRange.StartIndex + 1;
            if (config.ResampleMode == ResampleMode.LimitLoopMultiple && originalLoopLength % config.Multiple == 0)//Type A-4
            {
                return new ResampleResult();
            }
            if (config.ResampleMode == ResampleMode.LimitLoopLength && originalLoopLength <= config.LimitLoopLength)//Type A-5
            {
                return new ResampleResult();
            }

            long targetLoopLength;

            switch (config.ResampleMode)
            {
                // Shortens the loop to the nearest lower multiple: 103 with Multiple 4 becomes
                // 100. The rate then scales by 100/103, so the loop keeps the same duration in
                // time.
                case ResampleMode.LimitLoopMultiple:
                    //Type B
                    targetLoopLength = originalLoopLength - (originalLoopLength % config.Multiple);
                    break;
                case ResampleMode.LimitLoopLength:
                    //Type B
                    targetLoopLength = config.LimitLoopLength;
                    break;
                // Any other mode value throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException();
            }


            var newSampleRate = GetResampleRate(config.SampleRate, originalLoopLength, targetLoopLength);

            return new ResampleResult(true, newSampleRate);
        }
        #endregion

        #region Conversion
        /// <summary>
        /// Converts a 14-bit pitch wheel value, centred on 8192, into an index whose magnitude is
        /// the distance from centre in semitones times semitonScale, rounded up. Bends below centre
        /// also set bit 7 as a sign flag. With semitoneNum 2 and semitonScale 16, each semitone
        /// spans 4096 wheel units. So 0 gives 32 | 128 = 160, 12288 gives 16, and centre gives 0.
        /// </summary>
        internal static int ConvertPitchWheelValueToIndex(int pitchWheelValue, int semitoneNum, int semitonScale)
        {
            const int centerPitchValue = 8192;
            var pitchScale = centerPitchValue / (double)semitoneNum;
            var value = 0;
            if (pitchWheelValue == 8192)
            {
                value = 0;
            }
            else if (pitchWheelValue < 8192)
            {
                value = (int)Math.Ceiling((centerPitchValue - pitchWheelValue) / pitchScale * semitonScale) | 0b10000000;
            }
            else if (pitchWheelValue > 8192)
            {
                value = (int)Math.Ceiling((pitchWheelValue - centerPitchValue) / pitchScale * semitonScale);
            }

            return value;
        }
        #endregion

        /// <summary>
        /// Returns true only if every provider reports VelocitySame; an empty sequence also returns
        /// true.
        /// </summary>
        internal static bool GetNoteVelocitySame(IEnumerable<IxbeZoMidiInfoProvider> midiFiles)
        {
            foreach (var midiFile in midiFiles)
            {
                if (!midiFile.VelocitySame)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
