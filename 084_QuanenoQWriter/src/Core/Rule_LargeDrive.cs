/*
 * Gives the LargeDrive description when that pin setting exists and is enabled. A missing or
 * disabled setting returns empty, which drops the line.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_LargeDrive : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            PinOptionResult<SwitchType> LargeDriveOption;

            if (!options.TryGetOptionResult<SwitchType>(OptionItem.LargeDrive, out LargeDriveOption))
            {
                return string.Empty;
            }

            if (LargeDriveOption.Value != SwitchType.Enable)
            {
                return string.Empty;
            }

            return OptionItem.LargeDrive.GetDescription();
        }
    }
}
