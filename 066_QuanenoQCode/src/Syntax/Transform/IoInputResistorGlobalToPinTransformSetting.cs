/*
 * Replaces a global Input_Resistor statement with a per-pin list that gives each configured pin
 * the same value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace Quaneno.QCode.Syntax.Transform {
    /// <summary>
    /// Transform the GLOBAL Input_Resistor to Pin setting
    /// </summary>
    class IoInputResistorGlobalToPinTransformSetting : IIoStatementTransformSetting {
        /// <summary>
        /// The list is held by reference, so later changes to the caller's list affect the output.
        /// </summary>
        private List<PinName> pullHighInputPin;
        public IoInputResistorGlobalToPinTransformSetting(List<PinName> pullHighInputPin) {
            this.pullHighInputPin = pullHighInputPin;
        }

        public bool ChangeStatement(string key, string value, out string replaceValue) {
            if (key.Equals("Input_Resistor", StringComparison.OrdinalIgnoreCase)) {
                // An empty list yields null; this check also keeps the Remove below from running
                // on "[" alone.
                if (pullHighInputPin.Count == 0) {
                    replaceValue = null;
                } else {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("[");
                    foreach (var p in pullHighInputPin) {
                        // For example, two pins printing as PA,3 and PB,1 with value "PullHigh"
                        // give "[PA.3:PullHigh, PB.1:PullHigh]" once the last ", " is removed.
                        sb.AppendFormat("{0}.{1}:{2}, ", p.Port, p.Feet, value);
                    }
                    sb.Remove(sb.Length - 2, 2);
                    sb.Append("]");
                    replaceValue = sb.ToString();
                }
                return true;
            }
            replaceValue = null;
            return false;

        }
    }
}
