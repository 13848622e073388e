/*
 * Shows the option's text when WDTStandbyMode is enabled and "N/A" when it is not. Without a
 * WDTStandbyMode result the rule returns empty, which hides the line. Rule_WDTTimeBase applies the
 * same test.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_WDTEvent : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            OptionResult<SwitchType> wdtStandbyMode;

            if (options.TryGetOptionResult<SwitchType>(OptionItem.WDTStandbyMode, out wdtStandbyMode))
            {
                if (wdtStandbyMode.Value != SwitchType.Enable)
                {
                    return "N/A";
                }

                // Only wdt use standby mode should be displayed
                return option.Text;
            }

            return string.Empty;
        }
    }
}
