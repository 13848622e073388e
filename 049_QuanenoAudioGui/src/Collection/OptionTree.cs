/*
 * Holds, per ItemType key, the ordered list of choices the GUI can offer, plus a table from
 * bit-rate members to their numeric rates. The base OptionTree constructor fills a default list
 * for each key. The chip-specific subclasses run that constructor first and then overwrite only
 * the keys where their chip differs, so any key they leave alone keeps the default. Callers read a
 * list through GetItems<T>, which converts the stored object[] to a typed array.
 * SubbandBitRateCollection stands apart and maps each listed BitRateTypes member to an int.
 */
using System.Collections.Generic;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Encode;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Collection
{
    /// <summary>
    /// IC Body: NY6
    /// </summary>
    internal class OptionTree_NY6 : OptionTree
    {
        /// <summary>
        /// Runs after the base constructor, so assigning through the indexer replaces the default
        /// QIO list (0 and 8) with four entries: 0, 8, 16 and 24. Every other key keeps its base
        /// list.
        /// </summary>
        public OptionTree_NY6()
        {
            this[ItemType.QioSignal] = new object[]
            {
                ChModeTypes.ChMode0,
                ChModeTypes.ChMode8,
                ChModeTypes.ChMode16,
                ChModeTypes.ChMode24
            };
        }
    }

    /// <summary>
    /// IC Body: VALRATRA
    /// </summary>
    internal class OptionTree_VALRATRA : OptionTree
    {
        /// <summary>
        /// Adds nothing, so every key, including QioSignal and Optimizer, keeps the base lists.
        /// </summary>
        public OptionTree_VALRATRA()
        {
        }
    }

    /// <summary>
    /// IC Body: TELTENIX
    /// </summary>
    internal class OptionTree_TELTENIX : OptionTree
    {
        /// <summary>
        /// Same as VALRATRA: the tree holds only the base constructor's lists.
        /// </summary>
        public OptionTree_TELTENIX()
        {
        }       
    }

    /// <summary>
    /// IC Body: NX1
    /// </summary>
    internal class OptionTree_NX1 : OptionTree
    {
        /// <summary>
        /// Replaces two base lists: Optimizer grows from the default three entries (2, 3, 4) to
        /// seven (0 through 6), and QioSignal grows from two entries to all 21 channel modes.
        /// </summary>
        public OptionTree_NX1()
        {
            this[ItemType.Optimizer] = new object[]
                    {
                        NoiseFilterEqOptimizerType.Optimizer0,
                        NoiseFilterEqOptimizerType.Optimizer1,
                       NoiseFilterEqOptimizerType.Optimizer2,
                       NoiseFilterEqOptimizerType.Optimizer3,
                       NoiseFilterEqOptimizerType.Optimizer4,
                       NoiseFilterEqOptimizerType.Optimizer5,
                        NoiseFilterEqOptimizerType.Optimizer6
                    };

            this[ItemType.QioSignal] = new object[]
            {
                ChModeTypes.ChMode0,
                ChModeTypes.ChMode1,
                ChModeTypes.ChMode2,
                ChModeTypes.ChMode3,
                ChModeTypes.ChMode4,
                ChModeTypes.ChMode5,
                ChModeTypes.ChMode6,
                ChModeTypes.ChMode7,
                ChModeTypes.ChMode8,
                ChModeTypes.ChMode9,
                ChModeTypes.ChMode10,
                ChModeTypes.ChMode11,
                ChModeTypes.ChMode12,
                ChModeTypes.ChMode13,
                ChModeTypes.ChMode14,
                ChModeTypes.ChMode15,
                ChModeTypes.ChMode16,
                ChModeTypes.ChMode20,
                ChModeTypes.ChMode24,
                ChModeTypes.ChMode28,
                ChModeTypes.ChMode32
            };
        }
    }

    /// <summary>
    /// Inherits Dictionary, so the indexer setter adds a key or replaces its list without throwing
    /// on repeats, which is what lets subclasses override entries. Each list's order here is the
    /// order GetItems returns.
    /// </summary>
    internal class OptionTree : Dictionary<ItemType, object[]>
    {
        public OptionTree()
        {
            // Nine chip families, in the order GetItems returns them.
            this[ItemType.ICBody] = new object[]
            {
                ChipFamily.NY4,
                ChipFamily.NY5,
                ChipFamily.NY6,
                ChipFamily.VALRATRA,
                ChipFamily.NY8,
                ChipFamily.NY8C,
                ChipFamily.NY7Q,
                ChipFamily.NX1,
                ChipFamily.TELTENIX
            };

            this[ItemType.FrameSize] = new object[]
            {
                NY4VoiceFrameSize._32,
                NY4VoiceFrameSize._64,
            };

            this[ItemType.Algorithm] = new object[]
            {
                VoiceEncodingAlgorithm.AdPcm,
                VoiceEncodingAlgorithm.AdPcmExt,
                VoiceEncodingAlgorithm.AdPcmExt12K,
                VoiceEncodingAlgorithm.NyLm,
                VoiceEncodingAlgorithm.CelpZ,
                VoiceEncodingAlgorithm.Celpz2k,
                VoiceEncodingAlgorithm.Celpz2k2,
                VoiceEncodingAlgorithm.NyLmExt
            };

            // Shared factor list; the item type's own label names it for NY4, NY5, NY6 and TELTENIX.
            // The per-family lists below sit under their own keys.
            this[ItemType.Factor] = new object[]
            {
                VoiceEncodingFactor.NyLmExt_0,
                VoiceEncodingFactor.NyLmExtG4_24,
                VoiceEncodingFactor.NyLmExtG3_36,
                VoiceEncodingFactor.NyLmExtG3_12,
                VoiceEncodingFactor.NyLmExtG2_24,
                VoiceEncodingFactor.NyLmExtG2_0,
                VoiceEncodingFactor.NyLmExtG1_12,
                VoiceEncodingFactor.NyLmExtG0_24,
                VoiceEncodingFactor.NyLmExtM1_12,
                VoiceEncodingFactor.NyLmExtM2_24,
                VoiceEncodingFactor.NyLmExtM3_36,
                VoiceEncodingFactor.NyLmExtM4_48,
                VoiceEncodingFactor.NyLmExtM6_32,
            };

            // NY6Factor holds three entries, two of them CelpZ factors, and shares only NyLmExt_0
            // with the shared Factor list.
            this[ItemType.NY6Factor] = new object[]
            {
                VoiceEncodingFactor.NyLmExt_0,
                VoiceEncodingFactor.CelpZ,
                VoiceEncodingFactor.Celpz2k
            };

            // NY7Factor has two entries, and ItemType labels this key as the VALRATRA factor list.
            this[ItemType.NY7Factor] = new object[]
            {
                VoiceEncodingFactor.NyLmExt_0,
                VoiceEncodingFactor.AdpcmExt_0
            };

            // NX1Factor is the widest factor list, with 19 entries: sixteen NyLmExt entries
            // followed by three AdpcmExt entries.
            this[ItemType.NX1Factor] = new object[]
            {
                VoiceEncodingFactor.NyLmExtG6_32,
                VoiceEncodingFactor.NyLmExtG6_16,
                VoiceEncodingFactor.NyLmExtG6_0,
                VoiceEncodingFactor.NyLmExtG4_48,
                VoiceEncodingFactor.NyLmExtG4_24,
                VoiceEncodingFactor.NyLmExtG3_36,
                VoiceEncodingFactor.NyLmExtG3_12,
                VoiceEncodingFactor.NyLmExtG2_24,
                VoiceEncodingFactor.NyLmExtG2_0,
                VoiceEncodingFactor.NyLmExtG1_12,
                VoiceEncodingFactor.NyLmExtG0_24,
                VoiceEncodingFactor.NyLmExtM1_12,
                VoiceEncodingFactor.NyLmExtM2_24,
                VoiceEncodingFactor.NyLmExtM3_36,
                VoiceEncodingFactor.NyLmExtM4_48,
                VoiceEncodingFactor.NyLmExtM6_32,
                VoiceEncodingFactor.AdpcmExtG6,
                VoiceEncodingFactor.AdpcmExtG4,
                VoiceEncodingFactor.AdpcmExtG3
            };

            // The default QIO choices are only 0 and 8, and the NY6 and NX1 trees replace this
            // list with longer ones.
            this[ItemType.QioSignal] = new object[]
            {
                ChModeTypes.ChMode0,
                ChModeTypes.ChMode8
            };

            // The default optimizer choices are 2, 3 and 4, and NX1's tree widens this to 0
            // through 6.
            this[ItemType.Optimizer] = new object[]
                    {
                        NoiseFilterEqOptimizerType.Optimizer2,
                        NoiseFilterEqOptimizerType.Optimizer3,
                        NoiseFilterEqOptimizerType.Optimizer4,
                    };

            // Fifteen bandwidths in descending order, from 16000 Hz down to 4000 Hz. The steps are
            // 2000 Hz down to 8000 and 400 Hz below that.
            this[ItemType.Bandwidth] = new object[]
            {

                VoiceEncodingBandwidth.Hz16000,
                VoiceEncodingBandwidth.Hz14000,
                VoiceEncodingBandwidth.Hz12000,
                VoiceEncodingBandwidth.Hz10000,
                VoiceEncodingBandwidth.Hz8000,
                VoiceEncodingBandwidth.Hz7600,
                VoiceEncodingBandwidth.Hz7200,
                VoiceEncodingBandwidth.Hz6800,
                VoiceEncodingBandwidth.Hz6400,
                VoiceEncodingBandwidth.Hz6000,
                VoiceEncodingBandwidth.Hz5600,
                VoiceEncodingBandwidth.Hz5200,
                VoiceEncodingBandwidth.Hz4800,
                VoiceEncodingBandwidth.Hz4400,
                VoiceEncodingBandwidth.Hz4000,
            };


            // Nineteen rates, highest first. These are exactly the keys of
            // SubbandBitRateCollection, and BitRateTypes.UNKNOWN is not among them.
            this[ItemType.BitRate] = new object[]
            {
                BitRateTypes.K32000,
                BitRateTypes.K28000,
                BitRateTypes.K24000,
                BitRateTypes.K20000,
                BitRateTypes.K16000,
                BitRateTypes.K15200,
                BitRateTypes.K14400,
                BitRateTypes.K13600,
                BitRateTypes.K12800,
                BitRateTypes.K12000,
                BitRateTypes.K11200,
                BitRateTypes.K10400,
                BitRateTypes.K9600,
                BitRateTypes.K8800,
                BitRateTypes.K8000,
                BitRateTypes.K7200,
                BitRateTypes.K6500,
                BitRateTypes.K5500,
                BitRateTypes.K4500,
            };

            this[ItemType.FilterType] = new object[]
            {
                FilterType.Normal,
                FilterType.Peaking,
                FilterType.Resonate,
                FilterType.Emp
            };

            // Forty-one gain steps from Positive100 down to Negative100 in steps of 5, with
            // Positive0 in the middle at index 20.
            this[ItemType.Gain1] = new object[]
            {
                GainType.Positive100,
                GainType.Positive95,
                GainType.Positive90,
                GainType.Positive85,
                GainType.Positive80,
                GainType.Positive75,
                GainType.Positive70,
                GainType.Positive65,
                GainType.Positive60,
                GainType.Positive55,
                GainType.Positive50,
                GainType.Positive45,
                GainType.Positive40,
                GainType.Positive35,
                GainType.Positive30,
                GainType.Positive25,
                GainType.Positive20,
                GainType.Positive15,
                GainType.Positive10,
                GainType.Positive5,
                GainType.Positive0,
                GainType.Negative5,
                GainType.Negative10,
                GainType.Negative15,
                GainType.Negative20,
                GainType.Negative25,
                GainType.Negative30,
                GainType.Negative35,
                GainType.Negative40,
                GainType.Negative45,
                GainType.Negative50,
                GainType.Negative55,
                GainType.Negative60,
                GainType.Negative65,
                GainType.Negative70,
                GainType.Negative75,
                GainType.Negative80,
                GainType.Negative85,
                GainType.Negative90,
                GainType.Negative95,
                GainType.Negative100,
            };

            // Gain2 points to the very same array object as Gain1, not a copy. Changing an element
            // in one list changes the other, while assigning a new array to either key leaves the
            // other untouched.
            this[ItemType.Gain2] = this[ItemType.Gain1];
        }

        /// <summary>
        /// Returns a new typed array copied from the stored list, so a caller may alter the result
        /// without touching the tree. Each element is cast with (T), so T must be the type stored
        /// under that key. For example, GetItems&lt;ChModeTypes&gt;(ItemType.QioSignal) on the base
        /// tree gives [ChMode0, ChMode8], while a T such as string throws InvalidCastException.
        /// </summary>
        public T[] GetItems<T>(ItemType type)
        {
            if (ContainsKey(type))
            {
                T[] result = new T[this[type].Length];

                for (int i = 0; i < this[type].Length; i++)
                {
                    result[i] = (T)this[type][i];
                }

                return result;
            }

            // A key without a list, such as ItemType.Loop or SectionPath, yields null rather than
            // an empty array, so callers must check for null before using the result.
            return null;
        }
    }

    /// <summary>
    /// Maps each of the 19 BitRateTypes members listed in OptionTree to an int equal to its own
    /// enum value, e.g. K15200 to 15200. UNKNOWN has no entry, so reading it through the indexer
    /// throws KeyNotFoundException, which TryGetValue avoids.
    /// </summary>
    internal class SubbandBitRateCollection : Dictionary<BitRateTypes, int>
    {
        internal SubbandBitRateCollection()
        {
            this[BitRateTypes.K4500] = 4500;
            this[BitRateTypes.K5500] = 5500;
            this[BitRateTypes.K6500] = 6500;
            this[BitRateTypes.K7200] = 7200;
            this[BitRateTypes.K8000] = 8000;
            this[BitRateTypes.K8800] = 8800;
            this[BitRateTypes.K9600] = 9600;
            this[BitRateTypes.K10400] = 10400;
            this[BitRateTypes.K11200] = 11200;
            this[BitRateTypes.K12000] = 12000;
            this[BitRateTypes.K12800] = 12800;
            this[BitRateTypes.K13600] = 13600;
            this[BitRateTypes.K14400] = 14400;
            this[BitRateTypes.K15200] = 15200;
            this[BitRateTypes.K16000] = 16000;
            this[BitRateTypes.K20000] = 20000;
            this[BitRateTypes.K24000] = 24000;
            this[BitRateTypes.K28000] = 28000;
            this[BitRateTypes.K32000] = 32000;
        }
    }
}
