/*
 * Pairs this chip's options with rule objects. Compared with NY8A051A it adds startup clock,
 * external-clock-to-instruction-clock, backup control and crystal load capacitance rules, and has
 * no INTEdge rule. NY8A053B derives from this collection, so changes here carry over to it.
 */
using Quaneno.Bin.Core;
using System.Collections.Generic;
using Quaneno.Util;

namespace Quaneno.QWriter.Core.Collection
{
    internal class NY8A051C_RuleCollection : Dictionary<OptionItem, IRule>
    {
        internal NY8A051C_RuleCollection()
        {
            this[OptionItem.Timer0Source] = new Rule_NY8A051ATimer0Source();
            this[OptionItem.OscillatorClock] = new Rule_OscillatorClock();
            this[OptionItem.WDTEvent] = new Rule_WDTEvent();
            this[OptionItem.WDTTimeBase] = new Rule_WDTTimeBase();
            this[OptionItem.StartupClock] = new Rule_StartupClock();
            this[OptionItem.ExternalClockToInstClock] = new Rule_ExternalClockToInstClock();
            this[OptionItem.LXT_BackupControl] = new Rule_BackupControl();
            this[OptionItem.CrystalLoadCapacitance] = new Rule_CrystalLoadCapacitance();
            this[OptionItem.PIN_IO_Mode] = new Rule_PinIOMode();
            this[OptionItem.PWM1Output] = new Rule_PWM();
            this[OptionItem.NY8A051BCPWMOutputPin] = new Rule_Buzzer();
            this[OptionItem.LargeDrive] = new Rule_LargeDrive();
        }
    }
}
