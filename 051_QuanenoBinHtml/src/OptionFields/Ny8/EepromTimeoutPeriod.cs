/*
 * Reports the EEPROM timeout periods from the bin file: "N/A" when TimeoutConfig is OFF, otherwise
 * the EE_TimeOut values joined by "/" with a trailing "ms". Either option missing, or of another
 * type, gives null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Text;

namespace Quaneno.Bin.Html.OptionFields.Ny8
{
    internal class EepromTimeoutPeriod : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var sw = binfile.GetOption(OptionItem.TimeoutConfig) as ITypeResult<SwitchType>;
            if (sw == null) return null;
            if (sw.Value == SwitchType.OFF)
                return new ChangeTextResult("N/A", sw);

            var matchModes = binfile.GetOption(OptionItem.EE_TimeOut) as ITypeResult<int[]>;
            if (matchModes == null) return null;

            var builder = new StringBuilder();
            foreach (var item in matchModes.Value)
            {
                builder.Append("/");
                builder.Append(item);
            }
            // Example: values {10, 20} build "/10/20", then "/10/20ms", then "10/20ms"; an empty
            // array stays "" with no unit.
            if (builder.Length > 0)
            {
                builder.Append("ms");
                builder.Remove(0, 1);
            }
            return new ChangeTextResult(builder.ToString(), matchModes);
        }
    }
}
