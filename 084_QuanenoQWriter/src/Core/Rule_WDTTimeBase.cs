/*
 * Uses the same gate as Rule_WDTEvent: the option's own text appears only when WDTStandbyMode is
 * enabled, "N/A" appears when it is disabled, and empty, which drops the line, is returned when
 * that setting is absent.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_WDTTimeBase : IRule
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

                return option.Text;
            }

            return string.Empty;
        }
    }
}
