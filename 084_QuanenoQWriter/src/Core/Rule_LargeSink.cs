/*
 * Prints the LargeSink description only when LargeSink is enabled and ConstantSink is not, so
 * LargeSink's text is dropped whenever ConstantSink is on. Both results must be present; if either
 * is missing, or LargeSink is disabled, the output is empty.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_LargeSink : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {                      
            PinOptionResult<SwitchType> CMOSOption;
            PinOptionResult<SwitchType> LargeSinkOption;

            if (options.TryGetOptionResult<SwitchType>(OptionItem.LargeSink, out LargeSinkOption) &&
                options.TryGetOptionResult<SwitchType>(OptionItem.ConstantSink, out CMOSOption))
            {
                if (LargeSinkOption.Value != SwitchType.Enable)
                {
                    return string.Empty;
                }

                if (CMOSOption.Value != SwitchType.Enable)
                {
                    return OptionItem.LargeSink.GetDescription();
                }

                return string.Empty;
            }

            return string.Empty;
        }
    }
}
