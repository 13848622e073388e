/*
 * Needs both OscillatorClock and Timer0Source results, or it returns empty. When Timer0Source is
 * IRC_4MHz the Timer0Source text is shown; any other source shows the oscillator's text instead.
 * The text of the option being printed is never used.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_NY8A051ATimer0Source : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            OptionResult<OscillatorType> oscillatorTypeOption;
            OptionResult<Timer0SourceType> timer0ClockSourceOption;

            if (options.TryGetOptionResult<OscillatorType>(OptionItem.OscillatorClock, out oscillatorTypeOption) &&
                options.TryGetOptionResult<Timer0SourceType>(OptionItem.Timer0Source, out timer0ClockSourceOption))
            {
                if (timer0ClockSourceOption.Value != Timer0SourceType.IRC_4MHz)
                {
                    return oscillatorTypeOption.Text;
                }

                return timer0ClockSourceOption.Text;
            }

            return string.Empty;
        }
    }
}
