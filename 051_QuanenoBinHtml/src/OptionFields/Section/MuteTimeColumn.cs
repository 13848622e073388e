/*
 * Passes the SectionMuteTime value to TimeColumn as the length to format; the option must be
 * present on the target.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    class MuteTimeColumn : TimeColumn
    {
        public MuteTimeColumn() : base(true)
        {
        }

        protected override int GetLength(IGetOptionable target)
        {
            return target.GetOption(OptionItem.SectionMuteTime).GetValue();
        }

    }
}
