using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    /// <summary>
    /// Needs the OscillatorClock, ExternalClock and SelectStartupClock results, or it returns empty
    /// and hides the line. The option passed in is not consulted; its printed text is borrowed from
    /// one of the other two clock settings.
    /// </summary>
    internal class Rule_StartupClock : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            OptionResult<OscillatorType> oscillatorTypeOption;
            OptionResult<OscillatorType> choiceClockOption;
            OptionResult<StartupClockType> selectStartupClockOption;

            if (options.TryGetOptionResult<OscillatorType>(OptionItem.OscillatorClock, out oscillatorTypeOption) &&
                options.TryGetOptionResult<OscillatorType>(OptionItem.ExternalClock, out choiceClockOption) &&
                options.TryGetOptionResult<StartupClockType>(OptionItem.SelectStartupClock, out selectStartupClockOption))
            {
                // With IRC selected as the startup clock the ExternalClock text is shown; any
                // other selection shows the OscillatorClock text.
                if (selectStartupClockOption.Value != StartupClockType.IRC)
                {
                    return oscillatorTypeOption.Text;
                }

                return choiceClockOption.Text;
            }

            return string.Empty;
        }
    }
}
