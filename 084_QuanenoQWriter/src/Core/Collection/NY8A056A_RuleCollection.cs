/*
 * Pairs this chip's options with rule objects, in a collection that derives from no other rule
 * collection. Compared with NY8A051C it uses its own Timer0 source rule, keeps the INTEdge rule,
 * and adds analog input, large sink and constant sink rules. It has no large drive or crystal load
 * capacitance rule.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;

namespace Quaneno.QWriter.Core.Collection
{
    internal class NY8A056A_RuleCollection : Dictionary<OptionItem, IRule>
    {
        internal NY8A056A_RuleCollection()
        {
            this[OptionItem.Timer0Source] = new Rule_NY8A056ATimer0Source();
            this[OptionItem.OscillatorClock] = new Rule_OscillatorClock();
            this[OptionItem.WDTEvent] = new Rule_WDTEvent();
            this[OptionItem.WDTTimeBase] = new Rule_WDTTimeBase();
            this[OptionItem.StartupClock] = new Rule_StartupClock();
            this[OptionItem.ExternalClockToInstClock] = new Rule_ExternalClockToInstClock();
            this[OptionItem.LXT_BackupControl] = new Rule_BackupControl();
            this[OptionItem.PIN_IO_Mode] = new Rule_PinIOMode();
            this[OptionItem.PWM1Output] = new Rule_PWM();
            this[OptionItem.NY8A051BCPWMOutputPin] = new Rule_Buzzer();
            this[OptionItem.INTEdge] = new Rule_INT();
            this[OptionItem.P4PieceAin] = new Rule_AnalogInput();
            this[OptionItem.LargeSink] = new Rule_LargeSink();
            this[OptionItem.ConstantSink] = new Rule_ConstantSink();
        }
    }
}
