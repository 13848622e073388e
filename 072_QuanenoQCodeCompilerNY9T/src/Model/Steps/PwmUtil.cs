using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    /// <summary>
    /// Helpers for PWM output pins.
    /// </summary>
    internal static class PwmUtil
    {
        /// <summary>
        /// Builds a bitmask with one bit set for each output in the HIGH state. The outputs
        /// are paired by position with the PWM pins.
        /// </summary>
        public static int GetPwmEnMask(IServiceProvider provider, IEnumerable<QCodeOutputStateValueType> outputs)
        {
            var arr_pin = new List<Pin>(provider.GetService<INY9TIoInfo>().Pins.Where(o => o.Usage == NY9TSpecialUsage.PWM_OUTPUT));

            int mask = 0;

            var l_outputs = outputs.ToList();
            // After the reverse, the last output pairs with the first PWM pin. There must be no
            // more outputs than PWM pins, or the pin indexing throws.
            l_outputs.Reverse();		// to fix up shift direction
            for (int i = 0; i < l_outputs.Count; i++)
            {
                var output = l_outputs[i];
                var pin = arr_pin[i];
                // Bit index = (port - 4) * 4 + feet. Example: port value 5 with feet 2 gives bit
                // 6.
                var feetValue = ((int)pin.Port - 4) * 4 + pin.Feet;

                if (output == QCodeOutputStateValueType.HIGH)
                {
                    mask |= (1 << feetValue);
                }
            }
            return mask;
        }
    }
}
