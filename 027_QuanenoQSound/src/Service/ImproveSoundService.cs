/*
 * Holds the one shared sound-improvement configuration and the fixed choice lists a UI can offer
 * for it: sample rates, algorithm labels, speaker labels and the noise reduction each speaker type
 * implies. Setting the speaker type or sample rate through this class also updates dependent
 * settings in CurrentItem. Callers that need those side effects should use these setters rather
 * than write the configuration directly.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.QSound.Core;
using System.Collections.Generic;

namespace Quaneno.QSound.Service;

class ImproveSoundService {
    public static ImproveSoundConfigure CurrentItem { get; } = new ImproveSoundConfigure();

    static List<int> _sampleRates = null;
    public static IList<int> SampleRates {
        get {
            if(_sampleRates == null) {
                // Built once on first read: six fixed rates, then 22000 down to 5000 in steps of
                // 500 (35 values), for 41 entries in total, highest first.
                _sampleRates = new List<int>(new int[] { 48000, 44100, 36000, 32000, 28000,24000 });
                for(int i = 22000; i >= 5000; i -= 500) {
                    _sampleRates.Add(i);
                }
            }

            // Each read returns a new read-only wrapper over the same list, so callers cannot add
            // or remove rates.
            return _sampleRates.AsReadOnly();
        }
    }

    // Keys are the two algorithms SoundConfigure stores (codes 0 and 1); any other key reads back as EM.
    static IDictionary<VoiceEncodingAlgorithm,string> _algorithms = new Dictionary<VoiceEncodingAlgorithm,string>
    {
        { VoiceEncodingAlgorithm.EM, "SBC" },
        { VoiceEncodingAlgorithm.PSR, "ADPCM" }
    };
    public static IDictionary<VoiceEncodingAlgorithm,string> Algorithms { get { return _algorithms; } }

    static IDictionary<SPKType, string> _speakers = new Dictionary<SPKType, string> {
            { SPKType.Small1Inch8Ohm0, "Type 1" },
            { SPKType.Small1Inch8Ohm1, "Type 2" },
            { SPKType.Small1Inch16Ohm, "Type 3" },
            { SPKType.Small1Inch16Ohm1,"Type 4" },
            { SPKType.Large2Inch4Ohm, "Type 5" },
            { SPKType.Large2Inch4Ohm1, "Type 6" },
            { SPKType.Large2Inch8Ohm, "Type 7" },
            { SPKType.HighGrade, "Type 8" } };
    public static IDictionary<SPKType, string> Speakers { get { return _speakers; } }

    /// <summary>
    /// Every speaker type in Speakers has an entry here. The SpeakerType setter uses the indexer on
    /// this table, so a type missing from it throws.
    /// </summary>
    static IDictionary<SPKType, NoiseReductionType> _noiseReductionRule = new Dictionary<SPKType, NoiseReductionType> {
        { SPKType.Small1Inch8Ohm0, NoiseReductionType.Small },
        { SPKType.Small1Inch8Ohm1, NoiseReductionType.Small },
        { SPKType.Small1Inch16Ohm, NoiseReductionType.Small },
        { SPKType.Small1Inch16Ohm1,NoiseReductionType.Small },
        { SPKType.Large2Inch4Ohm, NoiseReductionType.Large },
        { SPKType.Large2Inch4Ohm1, NoiseReductionType.Large },
        { SPKType.Large2Inch8Ohm, NoiseReductionType.Large },
        { SPKType.HighGrade, NoiseReductionType.Bypass }
    };

    public static IDictionary<SPKType, NoiseReductionType> ReductionTypeRule { get { return _noiseReductionRule; } }

    public static SPKType SpeakerType {
        set {
            // Noise reduction is reset only on an actual change. For example, moving to
            // Large2Inch4Ohm selects Large, while setting the same type again keeps a manually
            // chosen reduction.
            if (CurrentItem.Speaker.SpeakerType != value) {
                CurrentItem.Speaker.SpeakerType = value;
                CurrentItem.Noise.ReductionType = _noiseReductionRule[CurrentItem.Speaker.SpeakerType];
            }
        }

        get {
            return CurrentItem.Speaker.SpeakerType;
        }
    }
    public static int CurrentItem_SampleRate {
        get { return CurrentItem.ReSample.SampleRate; }
        set {
            CurrentItem.ReSample.SampleRate = value;
            // Choosing a rate also turns resampling on; reading the rate never changes Enabled.
            CurrentItem.ReSample.Enabled = true;
        }
    }

}
