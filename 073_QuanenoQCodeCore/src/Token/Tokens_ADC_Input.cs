/*
 * Single getter returning "ADC_Input_Pins", which differs from its property name.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_ADC_Input
    {
        public static String ADC_Input { get { return "ADC_Input_Pins"; } }
    }


}
