/*
 * Always returns empty, hiding the line; Rule_PinIOMode appends the PWM state to the pin mode text
 * instead.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_PWM : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            return string.Empty;
        }
    }
}
