/*
 * Writes scrolling text matrix options into the LED strip section, as the CodegenItem step of the
 * base class's Codegen.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command.LED.Codegen
{
    class ScrollingTextCodegen : AbsLEDStripCodegen
    {
        public IList<IoPin> Pins { get; set; } = new List<IoPin>();
        public string Unit { get; set; }
        public string UnitType { get; set; }
        public int Width { get; set; }
        public int Heigh { get; set; }
        public int Rotate { get; set; }

        protected override void CodegenItem(CodeSection section)
        {
            AddStatement(section, Tokens_LEDStrip.Matrix_RGB, RGB);
            AddStatement(section, Tokens_LEDStrip.Matrix_CODE0, CODE0);
            AddStatement(section, Tokens_LEDStrip.Matrix_CODE1, CODE1);
            AddStatement(section, Tokens_LEDStrip.Matrix_Unit, Unit);
            // Rotate is always written, so 0 gives "0" and keeps the option present.
            AddStatement(section, Tokens_LEDStrip.Matrix_Rotate, $"{Rotate}");
            AddStatement(section, Tokens_LEDStrip.Matrix_UnitType, UnitType);
            // Size is written only when both sides are positive, e.g. 16 and 8 give "16x8";
            // otherwise any existing size statement is left untouched.
            if (Width > 0 && Heigh > 0)
            {
                AddStatement(section, Tokens_LEDStrip.Matrix_Size, $"{Width}x{Heigh}");
            }
            // Pins may be null here; the null-conditional check then skips the pin list, as it
            // does for an empty list.
            if (Pins?.Count > 0)
            {
                var pins = Pins[0].ToString("F");
                for (int i = 1; i < Pins.Count; i++)
                    pins += ", " + Pins[i].ToString("F");
                AddStatement(section, Tokens_LEDStrip.Matrix_Pins, "[" + pins + "]");
            }
        }
       
    }

}
