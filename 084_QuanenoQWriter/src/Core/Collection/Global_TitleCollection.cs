/*
 * Supplies display title overrides. The base collection sets five titles shared by all chips, and
 * each chip-specific subclass adds or replaces entries in its own constructor. That constructor
 * runs after the base one, so a key set in both ends with the subclass's title. Options with no
 * entry fall back to their description.
 */
using Quaneno.Bin.Core;

namespace Quaneno.QWriter.Core.Collection
{
    internal class Global_TitleCollection : Abstract_TitleCollection
    {
        internal Global_TitleCollection()
        {
            this[OptionItem.OscillatorClock] = "High IRC Frequency";
            this[OptionItem.LVR] = "LVR Voltage";
            this[OptionItem.WatchDogTimer] = "WDT";
            this[OptionItem.TRIMOSC] = "Trim OSC";
            this[OptionItem.LXT_BackupControl] = "E_LXT Backup Control";
        }
    }

    internal class NY8A051A_TitleCollection : Global_TitleCollection
    {
        internal NY8A051A_TitleCollection()
        {
            this[OptionItem.ExternalClockToInstClock] = "EX_CKI to Inst. Clock";
        }
    }
    
    internal class NY8A054A_TitleCollection : Global_TitleCollection
    {
        internal NY8A054A_TitleCollection()
        {
           // The NY8A053B PWM output pin option is reused for this chip, with its title changed to
           // PWM1.
           this[OptionItem.NY8A053BPwmOutputPin] = "PWM1 Output Pin";
           this[OptionItem.PAIH] = "PA Input High Voltage (VIH)";
           this[OptionItem.PAIL] = "PA Input Low Voltage (VIL)";

        }
    }

}
