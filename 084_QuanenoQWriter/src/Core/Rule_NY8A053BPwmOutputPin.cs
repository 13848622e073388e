/*
 * Formats the PwmOutputPin value's enum name by putting a dot between its first run of letters and
 * the digits after it, so a name such as PA5 becomes PA.5. A name with no letter-digit run, or a
 * missing result, gives empty.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using System.Text.RegularExpressions;

namespace Quaneno.QWriter.Core
{
    internal class Rule_NY8A053BPwmOutputPin : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            OptionResult<PinType> pwmOutputPin;
            if (options.TryGetOptionResult<PinType>(OptionItem.PwmOutputPin, out pwmOutputPin))
            {
                Regex pattern = new Regex(@"([A-Za-z]+)([0-9]+)");
                Match match = pattern.Match($"{pwmOutputPin.Value}");
                if (match.Success)
                {
                    return $"{match.Groups[1]}.{match.Groups[2]}";
                }
            }
            return string.Empty;
        }
    }
}
