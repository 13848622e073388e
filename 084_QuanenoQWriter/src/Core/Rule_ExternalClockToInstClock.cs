/*
 * Shows the option's text only when Timer0Source is IRC_4MHz, and "N/A" for any other timer
 * source. A missing Timer0Source result yields empty, which suppresses the line.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_ExternalClockToInstClock : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            OptionResult<Timer0SourceType> timer0Source;           

            if (options.TryGetOptionResult<Timer0SourceType>(OptionItem.Timer0Source, out timer0Source))
            {
                if (timer0Source.Value != Timer0SourceType.IRC_4MHz)
                {                    
                    return "N/A";
                }

                return option.Text;
            }

            return string.Empty;
        }
    }
}
