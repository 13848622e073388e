/*
 * Converts core enumeration values into the view model's own PwmCurrent and SysClock choices, and
 * maps a port enum to its two-letter label.
 */
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Core;
using PwmCurrent = Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel.PwmCurrent;


namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    internal static class ConvertUtility
    {
        /// <summary>
        /// None and Normal both become Normal; any other core value becomes Large.
        /// </summary>
        public static PwmCurrent GetPwmCurrentValue(Core.PwmCurrent pwmCurrent)
        {
            if (pwmCurrent == Core.PwmCurrent.None)
            {
                return PwmCurrent.Normal;
            }

            if (pwmCurrent != Core.PwmCurrent.Normal)
            {
                return PwmCurrent.Large;
            }

           return PwmCurrent.Normal;
        }

        /// <summary>
        /// The caller names which core clock counts as low: None, or a value equal to lowClock,
        /// gives LowClock, and every other value gives HighClock.
        /// </summary>
        public static SysClock GetSystemClockValue(Core.SystemClock systemClock, Core.SystemClock lowClock)
        {
            if (systemClock == Core.SystemClock.None)
            {
                return SysClock.LowClock;
            }

            if (systemClock == lowClock)
            {
                return SysClock.LowClock;
            }

            return SysClock.HighClock;
        }

        /// <summary>
        /// Extension method; a port outside PA to PH gives an empty string rather than an error.
        /// </summary>
        public static string GetPortString(this MicronPort port)
        {
            switch (port)
            {
                case MicronPort.PA:
                    return "PA";
                case MicronPort.PB:
                    return "PB";
                case MicronPort.PC:
                    return "PC";
                case MicronPort.PD:
                    return "PD";
                case MicronPort.PE:
                    return "PE";
                case MicronPort.PF:
                    return "PF";
                case MicronPort.PG:
                    return "PG";
                case MicronPort.PH:
                    return "PH"; 
                default:
                    return string.Empty;
            }
        }
    }
}
