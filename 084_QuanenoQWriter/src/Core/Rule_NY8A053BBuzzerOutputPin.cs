/*
 * Formats the buzzer output pin option as its letters, a dot and then its digits, or returns empty
 * when the option is absent or its text has no such run.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QWriter.Core.Collection;
using System.Text.RegularExpressions;

namespace Quaneno.QWriter.Core
{
    class Rule_NY8A053BBuzzerOutputPin : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            if (options.TryGetOptionResult(OptionItem.BuzzerOutputPin, out OptionResult<PinType> pin))
            {
                Regex regex = new Regex(@"([A-Za-z]+)([0-9]+)");
                Match match = regex.Match($"{pin.Value}");
                if (match.Success)
                {
                    // For a value whose text is PB12, this yields PB.12.
                    return $"{match.Groups[1]}.{match.Groups[2]}";
                }
            }
            return string.Empty;
        }
    }


}
