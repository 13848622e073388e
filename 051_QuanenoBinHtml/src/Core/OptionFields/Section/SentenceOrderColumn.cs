/*
 * Numbers sentences within a group. Each call returns the current count and then increments it, or
 * restarts at 1 after a step whose ST_ResetCount flag is set. The counter lives in the instance,
 * so rows must be fed in order.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class SentenceOrderColumn : TableColumn
    {
        private int _index = 1;

        protected override IResult GetOption(IGetOptionable target)
        {
            var result = new GeneralResult(string.Format("{0}",_index), _index);

            bool split = ((ITypeResult<bool>)target.GetOption(OptionItem.ST_ResetCount)).Value;

            if (split)
            {
                _index = 1;
                return result;
            }

            _index++;
            return result;
        }
    }
}
