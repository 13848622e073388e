/*
 * Defines OptionTree, a map from ItemType to the list of allowed values for that setting, and
 * ChipSeriesOptionTree, a map from Quaneno.Core.ChipSeries to further OptionTrees. The OptionTree
 * constructor loads defaults shared by every family, and subclasses then overwrite chosen keys.
 * Values are stored boxed in object arrays and read back typed through GetItems, which copies them
 * into a new array of the requested type.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.VoiceEncoder.Core.Collection
{
    internal class OptionTree : Dictionary<ItemType, object[]>
    {
        /// <summary>
        /// Never null after construction: the base constructor assigns an empty map, and only
        /// subclasses can replace it because the setter is protected.
        /// </summary>
        protected internal ChipSeriesOptionTree ChipSeriesOptionTree { get; protected set; }

        public OptionTree()
        {
            this.ChipSeriesOptionTree = new ChipSeriesOptionTree();
            // Lists this project's eight chip families in the same order as the ChipSeries enum,
            // with Unknow excluded. Every tree, sub-model trees included, carries this list.
            this[ItemType.ICBody] = new object[]
            {
                ChipSeries.NY2,

                ChipSeries.NY3,

                ChipSeries.NY4,

                ChipSeries.NY5, 

                ChipSeries.IxbeZo, 

                ChipSeries.NY6, 

                ChipSeries.VALRATRA, 

                ChipSeries.NX1, 
            };
            // Limits are stored as one-element arrays holding a boxed int, so they are read with
            // GetItems<int>(type)[0]. Asking for another numeric type, such as long, throws
            // InvalidCastException.
            this[ItemType.MAXSectionCount] = new object[] { 1024 };
            this[ItemType.MAXSentenceCount] = new object[] { 255 };
            this[ItemType.MAXStepCount] = new object[] { 3000 };
            this[ItemType.FrameSize] = new object[] { NY4VoiceFrameSize.FrameBytes32, NY4VoiceFrameSize.FrameBytes64 };
            this[ItemType.Algorithm] = new object[]
            {
VoiceEncodingAlgorithm.ADPCM6, VoiceEncodingAlgorithm.AUD, VoiceEncodingAlgorithm.Quaneno1, VoiceEncodingAlgorithm.Quaneno2, VoiceEncodingAlgorithm.SubbandHybrid,VoiceEncodingAlgorithm.Subband
            };


            // Default Factor list, from Factor13 down to Factor1. NY2 and NY3 replace it, and the
            // other families keep it.
            this[ItemType.Factor] = new object[]
            {
VoiceEncodingFactor.Factor13,
VoiceEncodingFactor.Factor12,
VoiceEncodingFactor.Factor11,
VoiceEncodingFactor.Factor10,
VoiceEncodingFactor.Factor9,
VoiceEncodingFactor.Factor8,
VoiceEncodingFactor.Factor7,
VoiceEncodingFactor.Factor6,
VoiceEncodingFactor.Factor5,
VoiceEncodingFactor.Factor4,
VoiceEncodingFactor.Factor3,
VoiceEncodingFactor.Factor2,
VoiceEncodingFactor.Factor1,
            };


            // The NY6, NY7 and NX1 factor sets live under their own ItemType keys rather than
            // replacing Factor. As a result every tree holds them, and no family subclass
            // overrides them.
            this[ItemType.NY6Factor] = new object[]
            {
                VoiceEncodingFactor.Factor13,
                VoiceEncodingFactor.Factor23,
                VoiceEncodingFactor.Factor22,
            };

            this[ItemType.NY7Factor] = new object[]
            {
                VoiceEncodingFactor.Factor13,
                VoiceEncodingFactor.Factor14,
            };

            // This list is not in numeric order: Factor21 to Factor18, then Factor12 to Factor1,
            // then Factor26 to Factor24. GetItems keeps this order.
            this[ItemType.NX1Factor] = new object[]
            {
                VoiceEncodingFactor.Factor21,
                VoiceEncodingFactor.Factor20,
                VoiceEncodingFactor.Factor19,
                VoiceEncodingFactor.Factor18,
                VoiceEncodingFactor.Factor12,
                VoiceEncodingFactor.Factor11,
                VoiceEncodingFactor.Factor10,
                VoiceEncodingFactor.Factor9,
                VoiceEncodingFactor.Factor8,
                VoiceEncodingFactor.Factor7,
                VoiceEncodingFactor.Factor6,
                VoiceEncodingFactor.Factor5,
                VoiceEncodingFactor.Factor4,
                VoiceEncodingFactor.Factor3,
                VoiceEncodingFactor.Factor2,
                VoiceEncodingFactor.Factor1,
                VoiceEncodingFactor.Factor26,
                VoiceEncodingFactor.Factor25,
                VoiceEncodingFactor.Factor24,
            };

            // Default of two channel modes; NY5, IxbeZo, NY6 and NX1 replace it with longer lists.
            this[ItemType.QioSignal] = new object[] 
            { 
                ChModeTypes.ChMode0,
ChModeTypes.ChMode8, 
            };


            this[ItemType.StepTime] = new object[]
            {
                TimeTypes.x1Time,                
                TimeTypes.x2Times,
                TimeTypes.x3Times,
                TimeTypes.x4Times,
                TimeTypes.x5Times,
                TimeTypes.x6Times,
                TimeTypes.x7Times,
                TimeTypes.x8Times,
                TimeTypes.x9Times,
                TimeTypes.x10Times,
                TimeTypes.x11Times,
                TimeTypes.x12Times,
                TimeTypes.x13Times,
                TimeTypes.x14Times,
                TimeTypes.x15Times, 
            };

            this[ItemType.DemoExport] = new object[]
            {
                ExportTypes.WithBinFile,
                ExportTypes.WithoutBinFile,
            };

            // Default Optimizer choices; only OptionTree_NX1 replaces this key.
            this[ItemType.Optimizer] = new object[]
            {
                NoiseFilterEqOptimizerType.PlusOne,
                NoiseFilterEqOptimizerType.Zero,
                NoiseFilterEqOptimizerType.MinusOne,
            };

            this[ItemType.Bandwidth] = new object[]
            {
VoiceEncodingBandwidth.Kilo16000,VoiceEncodingBandwidth.Kilo14000,VoiceEncodingBandwidth.Kilo12000,VoiceEncodingBandwidth.Kilo10000,VoiceEncodingBandwidth.Kilo8000,VoiceEncodingBandwidth.Kilo7600,VoiceEncodingBandwidth.Kilo7200,VoiceEncodingBandwidth.Kilo6800,VoiceEncodingBandwidth.Kilo6400,VoiceEncodingBandwidth.Kilo6000,VoiceEncodingBandwidth.Kilo5600,VoiceEncodingBandwidth.Kilo5200,VoiceEncodingBandwidth.Kilo4800,VoiceEncodingBandwidth.Kilo4400,VoiceEncodingBandwidth.Kilo4000
            };

            // Holds all nineteen BitRateTypes values except UNKNOWN, highest rate first.
            this[ItemType.BitRate] = new object[]
            {
BitRateTypes.K32000,BitRateTypes.K28000,BitRateTypes.K24000,BitRateTypes.K20000,BitRateTypes.K16000,BitRateTypes.K15200
                ,BitRateTypes.K14400,BitRateTypes.K13600,BitRateTypes.K12800,BitRateTypes.K12000,BitRateTypes.K11200,BitRateTypes.K10400,BitRateTypes.K9600,BitRateTypes.K8800
                ,BitRateTypes.K8000,BitRateTypes.K7200,BitRateTypes.K6500,BitRateTypes.K5500,BitRateTypes.K4500,
            };

            this[ItemType.DemoVoltageSupply] = new object[]
            {
VoltageType.V50, VoltageType.V45, VoltageType.V33, VoltageType.V30
            };

            this[ItemType.DemoSpeaker] = new object[]
            {
SpeakerType.Ohm4, SpeakerType.Ohm8, SpeakerType.Ohm16
            };

        }

        /// <summary>
        /// Returns null when the key is absent and a zero-length array when the stored list is
        /// empty. Each element is cast from object to T, so T must match the stored type. The
        /// result is a fresh array, and changing it leaves the stored list untouched. For example,
        /// GetItems&lt;ChModeTypes&gt;(ItemType.QioSignal) on a base tree gives {ChMode0, ChMode8}.
        /// </summary>
        public T[] GetItems<T>(ItemType type)
        {
            T[] items = null;
            if (this.ContainsKey(type))
            {
                items = new T[this[type].Length];
                for (int x = 0; x < this[type].Length; x++)
                {
                    items[x] = (T)this[type][x];
                }
            }
            return items;
        }
    }

    /// <summary>
    /// Maps Quaneno.Core.ChipSeries sub-models to OptionTrees of their extra settings.
    /// </summary>
    internal class ChipSeriesOptionTree : Dictionary<Quaneno.Core.ChipSeries, global::Quaneno.VoiceEncoder.Core.Collection.OptionTree>
    {
        /// <summary>
        /// Starts empty; the family trees in OptionListTree fill their own subclasses in their
        /// constructors.
        /// </summary>
        public ChipSeriesOptionTree()
        {

        }
    }
}
