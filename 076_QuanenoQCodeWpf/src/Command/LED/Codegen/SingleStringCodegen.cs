/*
 * Writes single-string LED options into the LED strip section, listing each pin with its LED
 * count.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command.LED.Codegen
{
    class SingleStringCodegen : AbsLEDStripCodegen
    {
        public IList<PinData> Pins { get; } = new List<PinData>();

        protected override void CodegenItem(CodeSection section)
        {
            AddStatement(section, Tokens_LEDStrip.Single_RGB, RGB);
            AddStatement(section, Tokens_LEDStrip.Single_CODE0, CODE0);
            AddStatement(section, Tokens_LEDStrip.Single_CODE1, CODE1);
            if (Pins.Count > 0)
            {
                // Each entry is "name:amount", joined by ", " in brackets, so an unset Amount
                // shows as -1.
                var pins = $"{Pins[0].Pin.ToString("F")}:{Pins[0].Amount}";
                for (int i = 1; i < Pins.Count; i++)
                    pins += $", {Pins[i].Pin.ToString("F")}:{Pins[i].Amount}";
                AddStatement(section, Tokens_LEDStrip.Single_LED_Count, "[" + pins + "]");
            }
        }
    }

    /// <summary>
    /// Pairs a pin with an LED count; Amount is -1 until set.
    /// </summary>
    class PinData
    {
        public IoPin Pin { get; set; }
        public int Amount { get; set; } = -1;
    }

}
