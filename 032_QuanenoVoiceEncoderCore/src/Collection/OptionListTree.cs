/*
 * Builds the option tables for each chip family. OptionListTree keys one OptionTree subclass by
 * each of this project's ChipSeries values except Unknow. Each subclass constructor runs after the
 * OptionTree base constructor, so it keeps the base defaults and replaces only the ItemType
 * entries it assigns. Families with sub-models also replace ChipSeriesOptionTree with a map from
 * Quaneno.Core.ChipSeries values to further OptionTrees. Those trees run the base constructor too,
 * so they carry every default plus their extra entries, and subclasses such as OptionTree_NY5BA
 * inherit a sibling's entries through the constructor chain.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.VoiceEncoder.Core.Collection
{
    /// <summary>
    /// Holds one entry per family value except Unknow, so reading the indexer with Unknow throws
    /// KeyNotFoundException. All eight family trees and their sub-model trees are built eagerly
    /// when this dictionary is constructed.
    /// </summary>
    internal class OptionListTree : Dictionary<ChipSeries, global::Quaneno.VoiceEncoder.Core.Collection.OptionTree>
    {
        public OptionListTree()
        {
            this[ChipSeries.NY2] = new OptionTree_NY2();
            this[ChipSeries.NY3] = new OptionTree_NY3();
            this[ChipSeries.NY4] = new OptionTree_NY4();
            this[ChipSeries.NY5] = new OptionTree_NY5();
            this[ChipSeries.IxbeZo] = new OptionTree_IxbeZo();
            this[ChipSeries.NY6] = new OptionTree_NY6();
            this[ChipSeries.VALRATRA] = new OptionTree_VALRATRA();
            this[ChipSeries.NX1] = new OptionTree_NX1();
        }
    }

    /// <summary>
    /// NY2 keeps the base defaults except where it assigns below. Its ChipSeriesOptionTree stays
    /// the empty map set by the base constructor, so it has no sub-model settings.
    /// </summary>
    internal class OptionTree_NY2 : OptionTree
    {
        public OptionTree_NY2()
        {
            this[ItemType.Command] = new object[] { SectionType.Mute };
            // DemoChipSeries lists sub-models from Quaneno.Core.ChipSeries, which is a different
            // enum from the family keys of OptionListTree.
            this[ItemType.DemoChipSeries] = new object[] { Quaneno.Core.ChipSeries.NY2_Regular, Quaneno.Core.ChipSeries.NY2_ADC_Only, Quaneno.Core.ChipSeries.NY2_DAC_Only };
            // An empty array still counts as present, so GetItems returns a zero-length array for
            // DemoBody here. An ItemType that is never assigned, such as DemoVolume for NY2,
            // yields null instead.
            this[ItemType.DemoBody] = new object[] { };
            // Replaces the base Factor list: NY2 offers 12 factors, Factor12 down to Factor1, so
            // Factor13 from the base list is dropped.
            this[ItemType.Factor] = new object[] { VoiceEncodingFactor.Factor12, VoiceEncodingFactor.Factor11, VoiceEncodingFactor.Factor10, VoiceEncodingFactor.Factor9, VoiceEncodingFactor.Factor8, VoiceEncodingFactor.Factor7, VoiceEncodingFactor.Factor6, VoiceEncodingFactor.Factor5, VoiceEncodingFactor.Factor4, VoiceEncodingFactor.Factor3, VoiceEncodingFactor.Factor2, VoiceEncodingFactor.Factor1 };
        }
    }

    /// <summary>
    /// NY3 lists six Quaneno.Core.ChipSeries sub-models for its demo chips but, like NY2, registers
    /// no tree for any sub-model.
    /// </summary>
    internal class OptionTree_NY3 : OptionTree
    {
        public OptionTree_NY3()
        {
            this[ItemType.Command] = new object[] { SectionType.Mute };
            this[ItemType.DemoChipSeries] = new object[] { Quaneno.Core.ChipSeries.NY3_Original, Quaneno.Core.ChipSeries.NY3_ADC, Quaneno.Core.ChipSeries.NY3_DAC_Original, Quaneno.Core.ChipSeries.NY3US_Regular, Quaneno.Core.ChipSeries.NY3US_RegularOtherOptimizer, Quaneno.Core.ChipSeries.NY3US_DACOnly };
            this[ItemType.DemoBody] = new object[] { };
            // Holds the same thirteen values, in the same order, as the base Factor list, so this
            // assignment leaves the content unchanged.
            this[ItemType.Factor] = new object[] { VoiceEncodingFactor.Factor13, VoiceEncodingFactor.Factor12, VoiceEncodingFactor.Factor11, VoiceEncodingFactor.Factor10, VoiceEncodingFactor.Factor9, VoiceEncodingFactor.Factor8, VoiceEncodingFactor.Factor7, VoiceEncodingFactor.Factor6, VoiceEncodingFactor.Factor5, VoiceEncodingFactor.Factor4, VoiceEncodingFactor.Factor3, VoiceEncodingFactor.Factor2, VoiceEncodingFactor.Factor1 };
        }
    }

    /// <summary>
    /// NY4 assigns no Factor, Optimizer or QioSignal entry, so it keeps the base lists for those,
    /// including QioSignal {ChMode0, ChMode8}.
    /// </summary>
    internal class OptionTree_NY4 : OptionTree
    {
        public OptionTree_NY4()
        {
            this[ItemType.Command] = new object[] { SectionType.Mute };
            this[ItemType.DemoChipSeries] = new object[] { Quaneno.Core.ChipSeries.NY4_6390_A, };
            this[ItemType.DemoBody] = new object[] { };
            // NY4 offers two PWM choices; Ultra appears only for IxbeZo, NY6, VALRATRA and NX1.
            this[ItemType.DemoPWM] = new object[] { PWMTypes.Normal, PWMTypes.Large };
        }
    }

    /// <summary>
    /// NY5 is the only family whose Command list adds MixCtrl to Mute. It pairs that with
    /// StepMixCtrl choices for each sub-model in ChipSeriesOptionTree_NY5.
    /// </summary>
    internal class OptionTree_NY5 : OptionTree
    {
        public OptionTree_NY5()
        {
            this[ItemType.Command] = new object[] { SectionType.Mute,SectionType.MixCtrl };
            this[ItemType.DemoChipSeries] = new object[] { Quaneno.Core.ChipSeries.NY5AB, Quaneno.Core.ChipSeries.NY5BA, Quaneno.Core.ChipSeries.NY5CB };
            this[ItemType.DemoBody] = new object[] { };
            // Volume levels run from Volume15 down to Volume01, and the same fifteen-value list is
            // repeated for IxbeZo, NY6, VALRATRA and NX1.
            this[ItemType.DemoVolume] = new object[] { VolumeTypes.Volume15, VolumeTypes.Volume14, VolumeTypes.Volume13, VolumeTypes.Volume12, VolumeTypes.Volume11, VolumeTypes.Volume10, VolumeTypes.Volume09, VolumeTypes.Volume08, VolumeTypes.Volume07, VolumeTypes.Volume06, VolumeTypes.Volume05, VolumeTypes.Volume04, VolumeTypes.Volume03, VolumeTypes.Volume02, VolumeTypes.Volume01 };
            this[ItemType.DemoPWM] = new object[] { PWMTypes.Normal, PWMTypes.Large };
            // Widens the base QioSignal list from two modes to five, stepping by 8 from ChMode0 to
            // ChMode32.
            this[ItemType.QioSignal] = new object[] { ChModeTypes.ChMode0, ChModeTypes.ChMode8, ChModeTypes.ChMode16, ChModeTypes.ChMode24, ChModeTypes.ChMode32 };

            // Replaces the empty map set by the base constructor; each of the three demo
            // sub-models listed above has an entry.
            this.ChipSeriesOptionTree = new ChipSeriesOptionTree_NY5();
        }

        class ChipSeriesOptionTree_NY5 : ChipSeriesOptionTree
        {
            public ChipSeriesOptionTree_NY5()
            {
                this[Quaneno.Core.ChipSeries.NY5AB] = new OptionTree_NY5AB();
                this[Quaneno.Core.ChipSeries.NY5BA] = new OptionTree_NY5BA();
                this[Quaneno.Core.ChipSeries.NY5CB] = new OptionTree_NY5CB();
            }
        }

        class OptionTree_NY5AA : OptionTree
        {
            public OptionTree_NY5AA()
            {
                this[ItemType.StepMixCtrl] = new object[] { PercentageTypes.Percentage100, PercentageTypes.Percentage50 };
            }
        }

        /// <summary>
        /// StepMixCtrl for NY5AB offers Percentage100, Percentage50 and Percentage25. This tree
        /// also holds every base default, because OptionTree's constructor runs first.
        /// </summary>
        class OptionTree_NY5AB : OptionTree
        {
            public OptionTree_NY5AB()
            {
                this[ItemType.StepMixCtrl] = new object[] { PercentageTypes.Percentage100, PercentageTypes.Percentage50, PercentageTypes.Percentage25 };
            }
        }

        /// <summary>
        /// Empty constructor: the chain runs OptionTree, then OptionTree_NY5AB, then this one, so
        /// NY5BA gets exactly NY5AB's entries. The same holds for OptionTree_NY5CB.
        /// </summary>
        class OptionTree_NY5BA : OptionTree_NY5AB
        {
            public OptionTree_NY5BA()
            {
            }
        }

        class OptionTree_NY5CB : OptionTree_NY5AB
        {
            public OptionTree_NY5CB()
            {
            }
        }
    }

    /// <summary>
    /// IxbeZo registers no demo sub-models and keeps the empty ChipSeriesOptionTree. It still
    /// widens QioSignal the same way as NY5 and adds Ultra to its PWM choices.
    /// </summary>
    internal class OptionTree_IxbeZo : OptionTree
    {
        public OptionTree_IxbeZo()
        {
            this[ItemType.Command] = new object[] { SectionType.Mute };
            this[ItemType.DemoChipSeries] = new object[] { };
            this[ItemType.DemoBody] = new object[] { };
            this[ItemType.DemoVolume] = new object[] { VolumeTypes.Volume15, VolumeTypes.Volume14, VolumeTypes.Volume13, VolumeTypes.Volume12, VolumeTypes.Volume11, VolumeTypes.Volume10, VolumeTypes.Volume09, VolumeTypes.Volume08, VolumeTypes.Volume07, VolumeTypes.Volume06, VolumeTypes.Volume05, VolumeTypes.Volume04, VolumeTypes.Volume03, VolumeTypes.Volume02, VolumeTypes.Volume01 };
            this[ItemType.DemoPWM] = new object[] { PWMTypes.Normal, PWMTypes.Large, PWMTypes.Ultra };
            this[ItemType.QioSignal] = new object[] { ChModeTypes.ChMode0, ChModeTypes.ChMode8, ChModeTypes.ChMode16, ChModeTypes.ChMode24, ChModeTypes.ChMode32 };
        }
    }

    /// <summary>
    /// NY6 sets its voice output and channel mode choices at family level rather than per
    /// sub-model, and its QioSignal list stops at ChMode24.
    /// </summary>
    internal class OptionTree_NY6 : OptionTree
    {
        public OptionTree_NY6()
        {
            this[ItemType.Command] = new object[] { SectionType.Mute };
            this[ItemType.DemoChipSeries] = new object[] { };
            this[ItemType.DemoBody] = new object[] { };
            this[ItemType.DemoVoiceOutput] = new object[] { VoiceOutputTypes.PWM_DAC, VoiceOutputTypes.DAC, VoiceOutputTypes.PWM };
            this[ItemType.DemoChMode] = new object[] { ChModeTypes.ChMode2, ChModeTypes.ChMode4, ChModeTypes.ChMode6 };
            this[ItemType.DemoVolume] = new object[] { VolumeTypes.Volume15, VolumeTypes.Volume14, VolumeTypes.Volume13, VolumeTypes.Volume12, VolumeTypes.Volume11, VolumeTypes.Volume10, VolumeTypes.Volume09, VolumeTypes.Volume08, VolumeTypes.Volume07, VolumeTypes.Volume06, VolumeTypes.Volume05, VolumeTypes.Volume04, VolumeTypes.Volume03, VolumeTypes.Volume02, VolumeTypes.Volume01 };
            this[ItemType.DemoPWM] = new object[] { PWMTypes.Normal, PWMTypes.Ultra };
            this[ItemType.QioSignal] = new object[] { ChModeTypes.ChMode0, ChModeTypes.ChMode8, ChModeTypes.ChMode16, ChModeTypes.ChMode24 };
        }
    }

    /// <summary>
    /// VALRATRA lists three NY7 demo sub-models and gives each a tree with its own voice output and
    /// DemoPpGain choices. It assigns no QioSignal, so it keeps the base two-mode list.
    /// </summary>
    internal class OptionTree_VALRATRA : OptionTree
    {
        public OptionTree_VALRATRA()
        {
            this[ItemType.Command] = new object[] { SectionType.Mute };
            this[ItemType.DemoChipSeries] = new object[] { Quaneno.Core.ChipSeries.NY7AA, Quaneno.Core.ChipSeries.NY7BA, Quaneno.Core.ChipSeries.NY7CA };
            this[ItemType.DemoBody] = new object[] { };
            // VALRATRA's channel modes run up to ChMode8, one value more than NY6's list.
            this[ItemType.DemoChMode] = new object[] { ChModeTypes.ChMode2, ChModeTypes.ChMode4, ChModeTypes.ChMode6, ChModeTypes.ChMode8 };
            this[ItemType.DemoVolume] = new object[] { VolumeTypes.Volume15, VolumeTypes.Volume14, VolumeTypes.Volume13, VolumeTypes.Volume12, VolumeTypes.Volume11, VolumeTypes.Volume10, VolumeTypes.Volume09, VolumeTypes.Volume08, VolumeTypes.Volume07, VolumeTypes.Volume06, VolumeTypes.Volume05, VolumeTypes.Volume04, VolumeTypes.Volume03, VolumeTypes.Volume02, VolumeTypes.Volume01 };
            this[ItemType.DemoPWM] = new object[] { PWMTypes.Normal, PWMTypes.Ultra };


            this.ChipSeriesOptionTree = new ChipSeriesOptionTree_VALRATRA();
        }

        class ChipSeriesOptionTree_VALRATRA : ChipSeriesOptionTree
        {
            public ChipSeriesOptionTree_VALRATRA()
            {
                this[Quaneno.Core.ChipSeries.NY7AA] = new OptionTree_NY7AA();
                this[Quaneno.Core.ChipSeries.NY7BA] = new OptionTree_NY7BA();
                this[Quaneno.Core.ChipSeries.NY7CA] = new OptionTree_NY7CA();
            }
        }

        /// <summary>
        /// NY7AA's only DemoPpGain choice is Percentage100, while NY7BA offers four steps down to
        /// Percentage50.
        /// </summary>
        class OptionTree_NY7AA : OptionTree
        {
            public OptionTree_NY7AA()
            {
                this[ItemType.DemoVoiceOutput] = new object[] { VoiceOutputTypes.PWM_DAC, VoiceOutputTypes.DAC, VoiceOutputTypes.PWM };
                this[ItemType.DemoPpGain] = new object[] { PercentageTypes.Percentage100 };
            }
        }

        class OptionTree_NY7BA : OptionTree
        {
            public OptionTree_NY7BA()
            {
                this[ItemType.DemoVoiceOutput] = new object[] { VoiceOutputTypes.Push_Pull, VoiceOutputTypes.DAC };
                this[ItemType.DemoPpGain] = new object[] { PercentageTypes.Percentage100, PercentageTypes.Percentage83, PercentageTypes.Percentage66, PercentageTypes.Percentage50 };
            }
        }

        /// <summary>
        /// Inherits NY7BA's entries through the constructor chain, so NY7CA and NY7BA offer
        /// identical choices.
        /// </summary>
        class OptionTree_NY7CA : OptionTree_NY7BA
        {
            public OptionTree_NY7CA()
            {
            }
        }
    }

    /// <summary>
    /// NX1 is the only family that fills DemoBody, with six MaskRomId values, and the only one that
    /// replaces the base Optimizer list, here with seven entries.
    /// </summary>
    internal class OptionTree_NX1 : OptionTree
    {
        public OptionTree_NX1()
        {
            this[ItemType.Command] = new object[] { SectionType.Mute };
            this[ItemType.DemoChipSeries] = new object[] { Quaneno.Core.ChipSeries.NX1 };
            this[ItemType.DemoBody] = new object[]{ MaskRomId.ChipId_NX1,
MaskRomId.ChipId_NX11FS21,
MaskRomId.ChipId_NX11FS22,
MaskRomId.ChipId_NX11FS23,
MaskRomId.ChipId_NX12_13FS,
MaskRomId.ChipId_NX12_13FM,
};
            this[ItemType.Optimizer] = new object[]
            {
                NoiseFilterEqOptimizerType.Disable,
                NoiseFilterEqOptimizerType.Selection1,
                NoiseFilterEqOptimizerType.PlusOne,
                NoiseFilterEqOptimizerType.Zero,
                NoiseFilterEqOptimizerType.MinusOne,
                NoiseFilterEqOptimizerType.MinusTwo,
                NoiseFilterEqOptimizerType.RomInvertPhase
            };


            this[ItemType.DemoVolume] = new object[] { VolumeTypes.Volume15, VolumeTypes.Volume14, VolumeTypes.Volume13, VolumeTypes.Volume12, VolumeTypes.Volume11, VolumeTypes.Volume10, VolumeTypes.Volume09, VolumeTypes.Volume08, VolumeTypes.Volume07, VolumeTypes.Volume06, VolumeTypes.Volume05, VolumeTypes.Volume04, VolumeTypes.Volume03, VolumeTypes.Volume02, VolumeTypes.Volume01 };
            this[ItemType.DemoPWM] = new object[] { PWMTypes.Normal, PWMTypes.Large, PWMTypes.Ultra };
            // DemoPpGain runs from Percentage130 down to Percentage40 in sixteen steps.
            this[ItemType.DemoPpGain] = new object[] { PercentageTypes.Percentage130, PercentageTypes.Percentage122, PercentageTypes.Percentage114, PercentageTypes.Percentage107, PercentageTypes.Percentage100, PercentageTypes.Percentage94, PercentageTypes.Percentage88, PercentageTypes.Percentage83, PercentageTypes.Percentage77, PercentageTypes.Percentage71, PercentageTypes.Percentage66, PercentageTypes.Percentage60, PercentageTypes.Percentage55, PercentageTypes.Percentage50, PercentageTypes.Percentage45, PercentageTypes.Percentage40 };
            // Offers every ChModeTypes value, from ChMode0 to ChMode32.
            this[ItemType.QioSignal] = new object[] { ChModeTypes.ChMode0, ChModeTypes.ChMode1, ChModeTypes.ChMode2, ChModeTypes.ChMode3, ChModeTypes.ChMode4, ChModeTypes.ChMode5, ChModeTypes.ChMode6, ChModeTypes.ChMode7, ChModeTypes.ChMode8, ChModeTypes.ChMode9, ChModeTypes.ChMode10, ChModeTypes.ChMode11, ChModeTypes.ChMode12, ChModeTypes.ChMode13, ChModeTypes.ChMode14, ChModeTypes.ChMode15, ChModeTypes.ChMode16, ChModeTypes.ChMode20, ChModeTypes.ChMode24, ChModeTypes.ChMode28, ChModeTypes.ChMode32 };

            // The sub-model map also holds a tree for Quaneno.Core.ChipSeries.NX1_EF, a value that
            // is not in the DemoChipSeries list above.
            this.ChipSeriesOptionTree = new ChipSeriesOptionTree_NX1();
        }



        class ChipSeriesOptionTree_NX1 : ChipSeriesOptionTree
        {
            public ChipSeriesOptionTree_NX1()
            {
                this[Quaneno.Core.ChipSeries.NX1] = new OptionTree_NX1OTP();
                this[Quaneno.Core.ChipSeries.NX1_EF] = new OptionTree_NX1EF();
            }
        }


        /// <summary>
        /// OTP sub-model: clocks from M32 down to M12, DAC or Push_Pull output, and a single
        /// interpolation choice.
        /// </summary>
        internal class OptionTree_NX1OTP : OptionTree
        {
            public OptionTree_NX1OTP()
            {
                this[ItemType.DemoHighClockFrequency] = new object[] { OscillatorClockType.M32, OscillatorClockType.M24, OscillatorClockType.M16, OscillatorClockType.M12 };
                this[ItemType.DemoVoiceOutput] = new object[] { VoiceOutputTypes.DAC, VoiceOutputTypes.Push_Pull };
                this[ItemType.DemoInterpolation] = new object[] { InterpolationType.Four };
            }
        }


        /// <summary>
        /// EF sub-model: higher clocks from M48 down to M32, PWM in place of Push_Pull, and
        /// interpolation from Four up to ThirtyTwo.
        /// </summary>
        internal class OptionTree_NX1EF : OptionTree
        {
            public OptionTree_NX1EF()
            {
                this[ItemType.DemoHighClockFrequency] = new object[] { OscillatorClockType.M48, OscillatorClockType.M40, OscillatorClockType.M32 };
                this[ItemType.DemoVoiceOutput] = new object[] { VoiceOutputTypes.DAC, VoiceOutputTypes.PWM };
                this[ItemType.DemoInterpolation] = new object[] { InterpolationType.Four, InterpolationType.Eight, InterpolationType.Sixteen, InterpolationType.ThirtyTwo };
            }
        }
    }
}
