/*
 * Shows the option's text only when the ExternalClock setting is External_mode, and "N/A"
 * otherwise. The test reads ExternalClock, not OscillatorClock; when that result is missing the
 * rule returns empty and the line is dropped.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_OscillatorClock : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            OptionResult<OscillatorType> externalClockOption;
          
            if (options.TryGetOptionResult<OscillatorType>(OptionItem.ExternalClock, out externalClockOption))
            {
                if (externalClockOption.Value == OscillatorType.External_mode)
                {
                    return option.Text;
                }               

                return "N/A";
            }

            return string.Empty;
        }
    }
}
