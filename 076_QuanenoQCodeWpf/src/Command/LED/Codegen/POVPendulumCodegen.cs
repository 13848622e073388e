/*
 * Writes POV pendulum options into the LED strip section, as the CodegenItem step run by the base
 * class's Codegen after Timer and Period.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command.LED.Codegen
{
    class POVPendulumCodegen : AbsLEDStripCodegen
    {
        public POVPolarity Polarity { get; set; }
        public LedSequenceMode Sequence { get; set; }
        /// <summary>
        /// Resolution and Amount default to 1 and are always written, as are Polarity and Sequence
        /// by their descriptions.
        /// </summary>
        public int Resolution { get; set; } = 1;
        public IList<PinData> CSV { get; } = new List<PinData>();
        public int Amount { get; set; } = 1;

        protected override void CodegenItem(CodeSection section)
        {
            AddStatement(section, Tokens_LEDStrip.POVPendulum_RGB, RGB);
            AddStatement(section, Tokens_LEDStrip.POVPendulum_CODE0, CODE0);
            AddStatement(section, Tokens_LEDStrip.POVPendulum_CODE1, CODE1);
            AddStatement(section, Tokens_LEDStrip.POVPendulum_Polarity, Polarity.GetDescription());
            AddStatement(section, Tokens_LEDStrip.POVPendulum_Sequence, Sequence.GetDescription());
            AddStatement(section, Tokens_LEDStrip.POVPendulum_Resolution, $"{Resolution}");
            // The CSV data option takes Amount, not the per-pin Amount values held in CSV.
            AddStatement(section, Tokens_LEDStrip.POVPendulum_CSV_DATA, $"{Amount}");
            // Pin names from ToString("F") are joined by ", " inside brackets, so two pins X and Y
            // give "[X, Y]"; with no pins the existing pin statement is left as it is.
            if (CSV.Count > 0)
            {
                var pins = CSV[0].Pin.ToString("F");
                for (int i = 1; i < CSV.Count; i++)
                    pins += ", " + CSV[i].Pin.ToString("F");
                AddStatement(section, Tokens_LEDStrip.POVPendulum_Pins, "[" + pins + "]");
            }
        }
    }
}
