/*
 * Gives the UseADC item's description when the collection holds a UseADC pin result that is
 * enabled, and empty otherwise, which hides the line. The option being printed is ignored.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_AnalogInput : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            PinOptionResult<SwitchType> useAdcOption;

            if (options.TryGetOptionResult<SwitchType>(OptionItem.UseADC, out useAdcOption))
            {
                if (useAdcOption.Value != SwitchType.Enable)
                {
                    return string.Empty;
                }

                return OptionItem.UseADC.GetDescription();
            }

            return string.Empty;
        }
    }
}
