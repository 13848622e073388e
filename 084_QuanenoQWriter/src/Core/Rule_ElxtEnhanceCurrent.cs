/*
 * Prints the option's value only when OscillatorClock is External_Crystal, and "N/A" otherwise. If
 * the collection holds no OscillatorClock result, the empty return drops the line from the
 * summary.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_ElxtEnhanceCurrent : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            OptionResult<OscillatorType> oscillatorTypeOption;

            if (options.TryGetOptionResult<OscillatorType>(OptionItem.OscillatorClock, out oscillatorTypeOption))
            {
                if (oscillatorTypeOption.Value != OscillatorType.External_Crystal)
                {
                    return "N/A";
                }

                return option.Text;
            }

            return string.Empty;
        }
    }
}
