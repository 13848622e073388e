/*
 * Maps five pin types to port pin names, filled in the constructor; indexing any other pin type
 * throws KeyNotFoundException.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core
{
    class Tree_Pin : Dictionary<PinType, string>
    {
        public Tree_Pin()
        {
            this[PinType.Level_ADC1_7_F] = "PA0";
            this[PinType.Level_ADC1_6_R] = "PA1";
            this[PinType.Level_ADC1_5_L] = "PA2";
            this[PinType.Level_ADC1_4_B] = "PA3";
            this[PinType.Level] = "PB0";
        }
    }
}
