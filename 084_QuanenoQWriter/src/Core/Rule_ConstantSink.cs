/*
 * Gives the ConstantSink description when that pin setting is present and enabled; a missing or
 * disabled setting returns empty and hides the line. Rule_LargeSink checks the same setting to
 * drop its own text.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_ConstantSink : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            PinOptionResult<SwitchType> CMOSOption;

            if (!options.TryGetOptionResult<SwitchType>(OptionItem.ConstantSink, out CMOSOption))
            {
                return string.Empty;
            }

            if (CMOSOption.Value != SwitchType.Enable)
            {
                return string.Empty;
            }

            return OptionItem.ConstantSink.GetDescription();
        }
    }
}
