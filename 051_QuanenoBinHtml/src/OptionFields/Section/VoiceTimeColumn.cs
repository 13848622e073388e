/*
 * Time column that uses the AddressSec option as its length, or 0 when that option is absent, with
 * the calculation flag set to true.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    internal class VoiceTimeColumn : TimeColumn
    {
        public VoiceTimeColumn() : base(true) { }

        protected override int GetLength(IGetOptionable target)
        {
            var length = target.GetOption(OptionItem.AddressSec);
            return length == null ? 0 : length.GetValue();
        }
    }
}
