using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection
{
    /// <summary>
    /// Lists the output-signal types each chip series allows, in the order shown. Only NY4BB and
    /// IxbeZo have entries.
    /// </summary>
    internal class OutputSignalTable
    {
        private readonly Dictionary<ChipSeries, StepOutputSignalType[]> OUTPUT_SIGNAL_TABLE = new Dictionary<ChipSeries, StepOutputSignalType[]>();

        public OutputSignalTable()
        {
            OUTPUT_SIGNAL_TABLE[ChipSeries.NY4BB] = new StepOutputSignalType[]
            {
                StepOutputSignalType.Busy_HighActive,
                StepOutputSignalType.Busy_LowActive,
                StepOutputSignalType.LED_FlashDynamic_Signal,
                StepOutputSignalType.LED_SinkSignal_15,
                StepOutputSignalType.LED_SinkSignal_30,
                StepOutputSignalType.LED_SinkSignal_60
            };

            // IxbeZo has three flash variants where NY4BB has a single flash signal. The Busy and
            // sink entries match.
            OUTPUT_SIGNAL_TABLE[ChipSeries.IxbeZo] = new StepOutputSignalType[]
            {
                StepOutputSignalType.Busy_HighActive,
                StepOutputSignalType.Busy_LowActive,
                StepOutputSignalType.LED_FlashDynamic_Signal_14,
                StepOutputSignalType.LED_FlashDynamic_Signal_12,
                StepOutputSignalType.LED_FlashDynamic_Signal_34,
                StepOutputSignalType.LED_SinkSignal_15,
                StepOutputSignalType.LED_SinkSignal_30,
                StepOutputSignalType.LED_SinkSignal_60
            };
        }

        /// <summary>
        /// Lets callers tell a listed series apart from the fallback result of GetOutputSignal.
        /// </summary>
        public bool ContainSeries(ChipSeries series)
        {
            return OUTPUT_SIGNAL_TABLE.ContainsKey(series);
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so changes a caller makes show up for later
        /// calls.
        /// </summary>
        public StepOutputSignalType[] GetOutputSignal(ChipSeries series)
        {
            if (!OUTPUT_SIGNAL_TABLE.ContainsKey(series))
            {
                // An unlisted series gets a one-element array holding the enum's default value,
                // never null or empty.
                return new StepOutputSignalType[1];
            }

            return OUTPUT_SIGNAL_TABLE[series];
        }
    }
}
