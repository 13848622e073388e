/*
 * Turns one sub-patch into the NX1 timbre record and its envelope. The codec is derived from the
 * wave mode and the head and tail encodings, and it drives the PCM and uLaw flags and the low bits
 * of SourceType. TimberParameter assembles the record on each read, running EnvelopeConvert to
 * count envelopes and copying the three addresses, so these must be set first or they are sent as
 * 0. EnvelopeConvert is static and is also called by NX1EnvTable.
 */
using Quaneno.Audio.Encode;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core;

internal class NX1SubPatchTable
{

    private readonly SubPatchDataBase _subPatchDataBase;
    private readonly bool _isPercussion;

    internal NX1SubPatchTable(SubPatchDataBase subPatchDataBase, bool isPercussion)
    {
        _subPatchDataBase = subPatchDataBase;
        _isPercussion = isPercussion;
        // The naming helper keeps the current name as SubpatchName but reads the sub-patch's Name
        // again for each file name.
        NxVariableName = new NxVariableName(_subPatchDataBase.Name, subPatchDataBase);
    }

    internal NxVariableName NxVariableName { get; }

    internal uint PcmAddress { get; set; }
    internal uint UlawAddress { get; set; }
    internal uint EnvAddress { get; set; }

    /// <summary>
    /// Recomputed on every read, so any change to the wave mode or the encodings shows up at once.
    /// </summary>
    internal NX1Codec Nx1Codec => WaveEncodeMode(_subPatchDataBase.UsedWaveMode, _subPatchDataBase.HeadAudioSourceEncodeMode, _subPatchDataBase.TailAudioSourceEncodeMode);

    internal bool HasPcmData
    {
        get
        {
            switch (Nx1Codec)
            {
                case NX1Codec.PCM:
                case NX1Codec.ADPCM_PCM:
                case NX1Codec.uLaw_PCM:
                case NX1Codec.PCM8:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Covers uLAW, ADPCM and both mixed codecs, so ADPCM counts here and not in HasPcmData, while
    /// mixed codecs report true in both flags.
    /// </summary>
    internal bool HasuLawData
    {
        get
        {
            switch (Nx1Codec)
            {
                case NX1Codec.uLAW:
                case NX1Codec.ADPCM:
                case NX1Codec.ADPCM_PCM:
                case NX1Codec.uLaw_PCM:
                    return true;
                default:
                    return false;
            }
        }
    }

    internal TimberParameter TimberParameter
    {
        get
        {
            var basePitch = _subPatchDataBase.BasePitch;
            // Percussion sub-patches are pinned to one note: both NoteMin and NoteMax become
            // BasePitch.
            var notMin = _isPercussion ? basePitch : _subPatchDataBase.MinPitch;
            var notMax = _isPercussion ? basePitch : _subPatchDataBase.MaxPitch;
            // For one-shot waves the loop bounds are 0 and half of SourceFileInfo.Length;
            // otherwise the end is one past LoopRange.EndIndex, e.g. EndIndex 999 gives LoopEnd
            // 1000.
            var loopStart = (_subPatchDataBase.UsedWaveMode == SourceWaveMode.OneShot) ? 0 : _subPatchDataBase.LoopRange.StartIndex;
            var loopEnd = (_subPatchDataBase.UsedWaveMode == SourceWaveMode.OneShot) ? _subPatchDataBase.SourceFileInfo.Length / 2 : _subPatchDataBase.LoopRange.EndIndex + 1;
            // BasePitch indexes NX1MidiPitchFrecuencyTable directly and must be in its range.
            // EnvNum comes from a full EnvelopeConvert run on every read, written to a fresh
            // OutputStream under EnvFileName, and that run may add default nodes to a one-shot
            // sub-patch.
            return new TimberParameter
            {
                SourceSR = (uint)_subPatchDataBase.SourceFileInfo.SampleRate,
                SourcePitch = (float)Constants.NX1MidiPitchFrecuencyTable[_subPatchDataBase.BasePitch],
                Factor = (float)Factor(),
                Constant = (float)ConstValue(),
                LoopStart = (uint)loopStart,
                LoopEnd = (uint)loopEnd,
                NoteMin = (byte)notMin,
                NoteMax = (byte)notMax,
                EnvNum = (byte)EnvelopeConvert(_subPatchDataBase, new EnvConfigure(_subPatchDataBase.UsedWaveMode, new ChangeNameOutputStreamProvider(
                    NxVariableName.EnvFileName, new OutputStream()), 4.0, 50.0)).EnvelopeCount,
                pEnvEntry = EnvAddress,
                SourceType = SourceType(),
                pTimberDataPCM = PcmAddress,
                pTimberDataADPCM = UlawAddress
            };
        }
    }

    private double Factor()
    {
        return 1.0;
    }

    /// <summary>
    /// Computes SampleRate / (x * 32000) * 2 in double arithmetic, where x is the table value at
    /// BasePitch; e.g. SampleRate 32000 and x = 2.0 give 32000 / 64000 * 2 = 1.0.
    /// </summary>
    private double ConstValue()
    {
        var x = Constants.NX1MidiPitchFrecuencyTable[_subPatchDataBase.BasePitch];
        return (_subPatchDataBase.SourceFileInfo.SampleRate / (x * 32000d)) * 2;
    }

    /// <summary>
    /// Packs three fields into one byte. Bit 5 is set when there is no sustain range or it starts
    /// and ends at one index. Bit 4 is set when a LoopRange exists in HeadTail mode. Bits 0-2 hold
    /// the codec's numeric value masked to 0-7. E.g. HeadTail with a loop, a multi-node sustain and
    /// a codec value of 3 gives 0b010011 = 19.
    /// </summary>
    private byte SourceType()
    {

        // just for nx1
        byte oneShot = (byte)((byte)((_subPatchDataBase.ADSR.Sustain is not null && _subPatchDataBase.ADSR.Sustain.StartIndex != _subPatchDataBase.ADSR.Sustain.EndIndex ? 0 : 1) << 5) & (1 << 5));
        byte isLoopMode = (byte)((byte)((_subPatchDataBase.LoopRange is not null && _subPatchDataBase.UsedWaveMode == SourceWaveMode.HeadTail ? 1 : 0) << 4) & (1 << 4));
        byte voiceEncode = (byte)((byte)WaveEncodeMode(_subPatchDataBase.UsedWaveMode, _subPatchDataBase.HeadAudioSourceEncodeMode, _subPatchDataBase.TailAudioSourceEncodeMode) & (1 << 2 | 1 << 1 | 1 << 0));
        return (byte)(oneShot | isLoopMode | voiceEncode);
    }


    /// <summary>
    /// In OneShot mode only the head encoding counts, and any unlisted algorithm maps to PCM. Other
    /// modes need one of the listed head/tail pairs; any other pair, such as a LinearPCM head with
    /// an ADPCM tail, falls back to PCM.
    /// </summary>
    private static NX1Codec WaveEncodeMode(SourceWaveMode mode, VoiceEncodingAlgorithm headEncode, VoiceEncodingAlgorithm tailEncode)
    {
        if (mode == SourceWaveMode.OneShot)
        {
            switch (headEncode)
            {
                case VoiceEncodingAlgorithm.ADPCM:
                    return NX1Codec.ADPCM;
                case VoiceEncodingAlgorithm.MuLawPCM:
                    return NX1Codec.uLAW;
                case VoiceEncodingAlgorithm.LinearPCM:
                    return NX1Codec.PCM;
                case VoiceEncodingAlgorithm.PCM8:
                    return NX1Codec.PCM8;
                default:
                    return NX1Codec.PCM;
            }
        }

        if (headEncode == VoiceEncodingAlgorithm.LinearPCM && tailEncode == VoiceEncodingAlgorithm.LinearPCM)
        {
            return NX1Codec.PCM;
        }

        if (headEncode == VoiceEncodingAlgorithm.ADPCM && tailEncode == VoiceEncodingAlgorithm.ADPCM)
        {
            return NX1Codec.ADPCM;
        }

        if (headEncode == VoiceEncodingAlgorithm.ADPCM && tailEncode == VoiceEncodingAlgorithm.LinearPCM)
        {
            return NX1Codec.ADPCM_PCM;
        }

        if (headEncode == VoiceEncodingAlgorithm.MuLawPCM && tailEncode == VoiceEncodingAlgorithm.MuLawPCM)
        {
            return NX1Codec.uLAW;
        }

        if (headEncode == VoiceEncodingAlgorithm.MuLawPCM && tailEncode == VoiceEncodingAlgorithm.LinearPCM)
        {
            return NX1Codec.uLaw_PCM;
        }

        if (headEncode == VoiceEncodingAlgorithm.PCM8 && tailEncode == VoiceEncodingAlgorithm.PCM8)
        {
            return NX1Codec.PCM8;
        }

        return NX1Codec.PCM;
    }

    internal static EnxConvert EnvelopeConvert(SubPatchDataBase subPatchDataBase, EnvConfigure envConfigure)
    {
        // ADSR is dereferenced for the release range in every mode, and for the other ranges
        // outside one-shot, so it must be non-null.
        var maybeAdsr = subPatchDataBase.ADSR;
        var sourceWaveMode = subPatchDataBase.UsedWaveMode;

        // A one-shot sub-patch with no nodes gets a flat 100% envelope from time 0 to the sample
        // length converted to time. The nodes are added to the sub-patch itself, so later calls
        // find them and add none.
        if (subPatchDataBase.SynthesizeNodes.Count == 0 && sourceWaveMode == SourceWaveMode.OneShot)
        {
            subPatchDataBase.SynthesizeNodes.Add(new AmplitudeNode(0, 100, AmplitudeNodeType.Line));
            subPatchDataBase.SynthesizeNodes.Add(new AmplitudeNode(MidiEventHelper.SampleToTime(subPatchDataBase.SourceFileInfo.Length, subPatchDataBase.SourceFileInfo.SampleRate), 100,
                AmplitudeNodeType.Line));
        }

        var envelopePoints = subPatchDataBase.SynthesizeNodes;
        var attackData = new List<EnvRawData>();
        var sustainData = new List<EnvRawData>();
        var releaseData = new List<EnvRawData>();

        // One-shot takes every node as attack data and leaves sustain empty; release is still
        // taken from ADSR below.
        if (sourceWaveMode == SourceWaveMode.OneShot)
        {
            attackData.AddRange(envelopePoints.Select(node => new EnvRawData((int)node.Time, (int)node.Percentage)));
        }
        else
        {
            // Attack runs through to the end of decay, so it covers both phases. Without a Decay it
            // runs to the end of attack.
            if (maybeAdsr.Attack is not null && maybeAdsr.Attack.StartIndex != (maybeAdsr.Decay?.EndIndex ?? maybeAdsr.Attack.EndIndex))
            {
                // Inclusive range: e.g. Attack 0..2 with Decay ending at 4 copies nodes 0 to 4, so
                // every index must exist in SynthesizeNodes.
                for (int i = maybeAdsr.Attack.StartIndex; i <= (maybeAdsr.Decay?.EndIndex ?? maybeAdsr.Attack.EndIndex); i++)
                {
                    attackData.Add(new EnvRawData((int)envelopePoints[i].Time, (int)envelopePoints[i].Percentage));
                }
            }

            // With no Attack, the Decay range alone becomes the attack data when it spans more
            // than one index.
            if (maybeAdsr.Attack is null && maybeAdsr.Decay is not null && maybeAdsr.Decay.StartIndex != maybeAdsr.Decay.EndIndex)
            {
                for (int i = maybeAdsr.Decay.StartIndex; i <= maybeAdsr.Decay.EndIndex; i++)
                {
                    attackData.Add(new EnvRawData((int)envelopePoints[i].Time, (int)envelopePoints[i].Percentage));
                }
            }

            if (maybeAdsr.Sustain is not null && maybeAdsr.Sustain.StartIndex != maybeAdsr.Sustain.EndIndex)
            {
                var startAmplitudeNode = maybeAdsr.Sustain.StartIndex;
                var endAmplitudeNode = maybeAdsr.Sustain.EndIndex;
                // A sustain of just two nodes that are closer than one EnvelopeTimeBase is
                // replaced by a flat segment: the start node, plus a copy two time bases later at
                // the start level. E.g. nodes at times 100 and 102 with base 4.0 give points at
                // 100 and 108, and the end node's level is unused.
                if (endAmplitudeNode - startAmplitudeNode == 1 && envelopePoints[endAmplitudeNode].Time - envelopePoints[startAmplitudeNode].Time < envConfigure.EnvelopeTimeBase)
                {
                    sustainData.Add(new EnvRawData((int)envelopePoints[startAmplitudeNode].Time, (int)envelopePoints[startAmplitudeNode].Percentage));
                    sustainData.Add(new EnvRawData((int)envelopePoints[startAmplitudeNode].Time + (int)(envConfigure.EnvelopeTimeBase * 2),
                        (int)envelopePoints[startAmplitudeNode].Percentage));
                }
                else
                {
                    for (int i = maybeAdsr.Sustain.StartIndex; i <= maybeAdsr.Sustain.EndIndex; i++)
                    {
                        sustainData.Add(new EnvRawData((int)envelopePoints[i].Time, (int)envelopePoints[i].Percentage));
                    }
                }
            }
        }

        // A release range of a single index contributes no points; times and levels everywhere are
        // truncated to int.
        if (maybeAdsr.Release is not null && maybeAdsr.Release.StartIndex != maybeAdsr.Release.EndIndex)
        {
            for (int i = maybeAdsr.Release.StartIndex; i <= maybeAdsr.Release.EndIndex; i++)
            {
                releaseData.Add(new EnvRawData((int)envelopePoints[i].Time, (int)envelopePoints[i].Percentage));
            }
        }

        // Conversion runs here, so the returned object already holds its ROM size and envelope
        // count.
        var convert = new EnxConvert(attackData, sustainData, releaseData, envConfigure);
        convert.ConvertToEnvelope();
        return convert;
    }

}
