/*
 * Supplies the display texts for NX1 options. The constructor fills the inherited collection with
 * one TextTree per enum, keyed by that enum's System.Type. Each nested tree's constructor assigns
 * a fixed string to chosen enum values. Values not assigned here get no text from this class: for
 * example, it covers only three of the seven Optimizer values that OptionTree_NX1 offers and only
 * four PercentageTypes values.
 */
using Quaneno.Core;

namespace Quaneno.VoiceEncoder.Core.Collection
{
    internal class CollectionText_NX1 : CollectionText
    {

        public CollectionText_NX1()
        {
            // The key is Quaneno.Core.ChipSeries, not the ChipSeries enum in this project; texts
            // registered under one enum are not found when looking up the other.
            collection[typeof(Quaneno.Core.ChipSeries)] = new TextTree_ChipSeries();
            collection[typeof(NoiseFilterEqOptimizerType)] = new TextTree_NoiseFilterEqOptimizerType();
            collection[typeof(PercentageTypes)] = new TextTree_PercentageTypes();
            collection[typeof(MaskRomId)] = new TextTree_MaskRomBoyd();
        }

        private class TextTree_ChipSeries : TextTree<Quaneno.Core.ChipSeries>
        {
            public TextTree_ChipSeries()
            {
                this[Quaneno.Core.ChipSeries.NX1] = "NX1";
            }
        }

        private class TextTree_NoiseFilterEqOptimizerType : TextTree<NoiseFilterEqOptimizerType>
        {
            public TextTree_NoiseFilterEqOptimizerType()
            {
                this[NoiseFilterEqOptimizerType.PlusOne] = "+1";
                this[NoiseFilterEqOptimizerType.Zero] = "+0 Default";
                this[NoiseFilterEqOptimizerType.MinusOne] = "-1";
            }
        }

        /// <summary>
        /// The texts are fixed literals; nothing here computes the leading number or the percentage
        /// from the enum value.
        /// </summary>
        private class TextTree_PercentageTypes : TextTree<PercentageTypes>
        {
            public TextTree_PercentageTypes()
            {
                this[PercentageTypes.Percentage50] = "3 (50%)";
                this[PercentageTypes.Percentage66] = "6 (66%)";
                this[PercentageTypes.Percentage83] = "9 (83%)";
                this[PercentageTypes.Percentage100] = "12 (100%)";
            }
        }

        /// <summary>
        /// Covers the same six MaskRomId values, in the same order, that OptionTree_NX1 lists under
        /// DemoBody.
        /// </summary>
        private class TextTree_MaskRomBoyd : TextTree<MaskRomId>
        {
            public TextTree_MaskRomBoyd()
            {
                this[MaskRomId.ChipId_NX1] = "NX1 OTP";
                this[MaskRomId.ChipId_NX11FS21] = "NX11FS21";
                this[MaskRomId.ChipId_NX11FS22] = "NX11FS22";
                this[MaskRomId.ChipId_NX11FS23] = "NX11FS23";
                this[MaskRomId.ChipId_NX12_13FS] = "NX12/13FS";
                this[MaskRomId.ChipId_NX12_13FM] = "NX12/13FM";

            }
        }


    }
}
