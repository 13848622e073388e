/*
 * Builds one "/ "-separated line from the ADAS0C to ADAS3C channel options read from the bin file.
 * It returns null when the first channel option is not a global option or reads "N/A". The last
 * channel is included only when ADCFG exists and is not OFF.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.Bin.Html.OptionFields.Ny45
{
    internal class ChannelModeField : AbstractOptionField
    {
        readonly OptionItem[] _optionList = { OptionItem.ADAS0C, OptionItem.ADAS1C, OptionItem.ADAS2C, OptionItem.ADAS3C };

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            // The rule is true, and the field is skipped, when ADAS0C is absent globally or its
            // text equals "N/A".
            var rule = When.Not.GlobalOptionExists(_optionList[0]).OR.Match(When.Text(_optionList[0]).IsEqual("N/A"));
            if (rule.True(target, binfile))
                return null;

            var builder = new StringBuilder();
            var results = new List<IResult>();
            for (int i = 0; i < _optionList.Length; i++)
            {
                IResult result;
                // Breaking here drops the fourth channel, leaving three entries.
                if (i == _optionList.Length - 1) //in EM45, the last adc_ctrl3 is dependent to adc cfg
                {
                    result = binfile.GetOption(OptionItem.ADCFG);
                    if (result == null || ((ITypeResult<SwitchType>)result).Value == SwitchType.OFF)
                        break;
                }
                // Each channel option must exist in the bin file, since GetText is called on the
                // result without a check.
                result = binfile.GetOption(_optionList[i]);
                results.Add(result);
                builder.Append(result.GetText());
                builder.Append("/ ");
            }
            // Removes the trailing "/ ", so "A/ B/ C/ " becomes "A/ B/ C".
            builder.Remove(builder.Length - 2, 2);
            return new MultiResult(builder.ToString(), results.ToArray());
        }

    }
}
