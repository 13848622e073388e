/*
 * Time column for mute sections: its length comes from the target's MS_Length, and its base runs
 * with calculation switched on.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class MuteTimeColumn : TimeColumn
    {
        public MuteTimeColumn() : base(true)
        {
            
        }

        protected override int GetLength(IGetOptionable target)
        {
            return target.GetOption(OptionItem.MS_Length).GetValue();
        }


    }
}
