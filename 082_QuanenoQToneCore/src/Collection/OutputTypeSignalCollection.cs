/*
 * Translates a pin output type into the step output signal type for a chip series, through a
 * dictionary keyed first by series and then by output type. GetSignalType returns
 * StepOutputSignalType.None for MP3Like and for any output type without an entry, such as one not
 * listed in the table.
 */
using System.Collections.Generic;
using Quaneno.QTone.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Collection
{
    internal class OutputTypeSignalCollection
    {
        private readonly Dictionary<ChipSeries, Dictionary<PinOutputType, StepOutputSignalType>> TABLE = new Dictionary<ChipSeries, Dictionary<PinOutputType, StepOutputSignalType>>();

        public OutputTypeSignalCollection()
        {
            TABLE[ChipSeries.NY2A] = new Dictionary<PinOutputType, StepOutputSignalType>()
            {
                {PinOutputType.LowActiveVoiceBusy,StepOutputSignalType.Busy_LowActive},
                {PinOutputType.HighActiveVoiceBusy,StepOutputSignalType.Busy_HighActive},
                {PinOutputType.HighVoiceStop,StepOutputSignalType.Stop_HighPulse},
                {PinOutputType.LowVoiceStop,StepOutputSignalType.Stop_LowPulse},

                {PinOutputType.LEDType1,StepOutputSignalType.LED_DynamicSinkSignal_12},
                {PinOutputType.LEDType2,StepOutputSignalType.LED_DynamicSinkSignal_34},

                {PinOutputType.LEDType3,StepOutputSignalType.LED_SinkSignal_20},
                {PinOutputType.LEDType4,StepOutputSignalType.LED_SinkSignal_40},
                {PinOutputType.LEDType5,StepOutputSignalType.LED_SinkSignal_80},
                {PinOutputType.LEDType6,StepOutputSignalType.LED_SinkSignal_160},
            };
            // Assigns references, not copies: all four series share the NY2A dictionary object, so
            // adding or changing an entry in it changes the result for every series.
            TABLE[ChipSeries.NY2B] = TABLE[ChipSeries.NY2A];
            TABLE[ChipSeries.NY2C] = TABLE[ChipSeries.NY2A];
            TABLE[ChipSeries.NY2D] = TABLE[ChipSeries.NY2A];
        }

        /// <summary>
        /// Both ContainsKey checks avoid KeyNotFoundException; e.g. LEDType4 under NY2C resolves
        /// through the shared table to LED_SinkSignal_40.
        /// </summary>
        public StepOutputSignalType GetSignalType(ChipSeries series, PinOutputType outputType)
        {
            if (TABLE.ContainsKey(series) && TABLE[series].ContainsKey(outputType))
                return TABLE[series][outputType];
            return StepOutputSignalType.None;
        }
    }
}
