/*
 * Maps each StepOutputSignalType to a step-output code: "0" or "1" for the busy polarities, "FD"
 * for the flash-dynamic LED, and "Q" for the rest. GetValue resolves one pin's code for one step.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.BinFiles.NY4
{
    class Tree_StepOutputSignal : Dictionary<StepOutputSignalType, string>
    {
        public Tree_StepOutputSignal()
        {
            this[StepOutputSignalType.Busy_LowActive] = "0";
            this[StepOutputSignalType.Busy_HighActive] = "1";
            this[StepOutputSignalType.QIO8] = "Q";
            this[StepOutputSignalType.QIO7] = "Q";
            this[StepOutputSignalType.LED_SlowFlash_Signal] = "Q";
            this[StepOutputSignalType.LED_SlowFlash_Signal_Reverse] = "Q";
            this[StepOutputSignalType.LED_SlowFlash_10_Signal] = "Q";
            this[StepOutputSignalType.LED_SlowFlash_10_Signal_Reverse] = "Q";
            this[StepOutputSignalType.LED_SlowFlash_15_Signal] = "Q";
            this[StepOutputSignalType.LED_SlowFlash_15_Signal_Reverse] = "Q";
            this[StepOutputSignalType.LED_FlashDynamic_Signal] = "FD";
        }

        /// <summary>
        /// Reads the step's signal for the pin record's own PinType. It returns "X" if the pin is
        /// absent or disabled, the signal is disabled, or the signal type has no entry; e.g. an
        /// enabled Busy_HighActive signal on an enabled pin gives "1".
        /// </summary>
        public string GetValue(Dictionary<PinType, NY4Pin> pins, PinType type, NY3Step step)
        {
            if (pins.ContainsKey(type) == false)
            {
                return "X";
            }

            var signal = step.OutputSignal[pins[type].PinType].Value;
            var signalEnabled = step.OutputSignal[pins[type].PinType].Enabled;

            if (this.ContainsKey(signal) == false ||
                pins[type].Enabled == false ||
                signalEnabled == false)
            {
                return "X";
            }

            return this[signal];
        }
    }
}
