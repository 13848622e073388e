/*
 * Needs both OscillatorClock and Timer0Source results, or it returns empty. Any source other than
 * IRC_4MHz shows the OscillatorClock text unchanged.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_NY8A056ATimer0Source : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            OptionResult<OscillatorType> oscillatorTypeOption;
            OptionResult<Timer0SourceType> timer0ClockSourceOption;

            if (options.TryGetOptionResult<OscillatorType>(OptionItem.OscillatorClock, out oscillatorTypeOption) &&
                options.TryGetOptionResult<Timer0SourceType>(OptionItem.Timer0Source, out timer0ClockSourceOption))
            {
                // Picks the same texts as the NY8A051A rule, except that "0" is appended to the
                // Timer0Source text when the source is IRC_4MHz.
                if (timer0ClockSourceOption.Value != Timer0SourceType.IRC_4MHz)
                {
                    return oscillatorTypeOption.Text;
                }

                return timer0ClockSourceOption.Text + "0";
            }

            return string.Empty;
        }
    }
}
