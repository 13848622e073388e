/*
 * Turns the LVD_ option's voltage array into one line of voltage descriptions joined by " / ",
 * keeping the option as the result's source; a missing or differently typed option gives null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using System.Text;

namespace Quaneno.Bin.Html.OptionFields.NY6
{
    internal class LvdSelectionField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var opt = target.GetOption(OptionItem.LVD_) as ITypeResult<VoltageType[]>;
            if (opt == null) return null;
            var str = new StringBuilder();
            foreach (var volt in opt.Value)
            {
                str.AppendFormat(" / {0}", volt.GetDescription());
            }
            // Each entry was prefixed with " / ", so dropping the first three characters leaves "A
            // / B"; an empty array yields "".
            if (str.Length > 3) str.Remove(0, 3);
            return new ChangeTextResult(str.ToString(), opt);
        }
    }
}
