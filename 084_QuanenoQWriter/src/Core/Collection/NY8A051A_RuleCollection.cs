/*
 * Pairs this chip's options with rule objects, creating a new rule instance per option in each
 * collection; options without an entry have no rule here.
 */
using Quaneno.Bin.Core;
using System.Collections.Generic;
using Quaneno.Util;

namespace Quaneno.QWriter.Core.Collection
{
    internal class NY8A051A_RuleCollection : Dictionary<OptionItem, IRule>
    {
        internal NY8A051A_RuleCollection()
        {
            // The NY8A051C collection uses the same Timer0 source rule, while NY8A056A has its
            // own.
            this[OptionItem.Timer0Source] = new Rule_NY8A051ATimer0Source();
            this[OptionItem.OscillatorClock] = new Rule_OscillatorClock();
            this[OptionItem.WDTEvent] = new Rule_WDTEvent();
            this[OptionItem.WDTTimeBase] = new Rule_WDTTimeBase();
            this[OptionItem.PIN_IO_Mode] = new Rule_PinIOMode();
            this[OptionItem.PWM1Output] = new Rule_PWM();
            this[OptionItem.NY8A051BCPWMOutputPin] = new Rule_Buzzer();
            this[OptionItem.INTEdge] = new Rule_INT();
            this[OptionItem.LargeDrive] = new Rule_LargeDrive();

        }
    }
}
