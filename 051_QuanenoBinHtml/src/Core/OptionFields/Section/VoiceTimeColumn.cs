/*
 * Time column whose length comes from the target's PWM cycle number, or 0 when that option is
 * missing. Subclasses such as the mute time column override GetLength to supply other lengths.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    using Quaneno.Bin.Core;

    internal class VoiceTimeColumn : TimeColumn
    {
        public VoiceTimeColumn()
            : base(true)
        {
        }

        protected override int GetLength(IGetOptionable target)
        {
            IResult lengthResult = target.GetOption(OptionItem.PwmCycleNumber);
            if (lengthResult == null)
                return 0;

            return lengthResult.GetValue();
        }
    }
}
