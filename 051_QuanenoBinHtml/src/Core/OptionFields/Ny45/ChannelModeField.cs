/*
 * Lists the channel selections as one slash-separated string such as "A/ B/ C" and bundles their
 * results. Null is returned when either rule condition on the first channel option holds: the
 * bin-file existence check, or its text being "N/A". Channels 0 to 2 are read from the bin file.
 * Channel 3 is added only when the UsingChannel3Sel switch exists and is not Off.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny45
{
    using System.Collections.Generic;
    using System.Text;

    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Core.RuleCondition;

    internal class ChannelModeField : AbstractOptionField
    {
        private readonly OptionItem[] _optionList = new[]
                {
                    OptionItem.Channel0Sel,
                    OptionItem.Channel1Sel,
                    OptionItem.Channel2Sel,
                    OptionItem.Channel3Sel
                };

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IRuleCondition condNotExists = new OnBinfileOptionExists(this._optionList[0], false);
            IRuleCondition condNotW6 = new OnTextEqual(this._optionList[0], "N/A");
            if (new CondOr(condNotExists, condNotW6).True(target, binfile))
                return null;

            StringBuilder text = new StringBuilder();
            List<IResult> result = new List<IResult>();

            for (int index = 0; index < this._optionList.Length; index++)
            {
                IResult currChannel;
                // The last slot is gated: if the switch is missing or Off the loop stops, leaving
                // channel 3 out of both the text and the results.
                if (index == this._optionList.Length - 1)
                {
                    currChannel = binfile.GetOption(OptionItem.UsingChannel3Sel);
                    if (currChannel == null || ((ITypeResult<SwitchType>)currChannel).Value == SwitchType.Off)
                        break; //don't show "Channel 3"
                }

                currChannel = binfile.GetOption(this._optionList[index]);
                result.Add(currChannel);
                text.Append(currChannel.GetText());
                text.Append("/ ");
            }

            // Each channel appended a trailing "/ ", so the last two characters are cut. Channel 0
            // is always appended before any break, so there is always something to trim.
            text.Remove(text.Length - 2, 2); // trim "/ " at last position
            return new MultiResult(text.ToString(), result.ToArray());
        }
    }
}
