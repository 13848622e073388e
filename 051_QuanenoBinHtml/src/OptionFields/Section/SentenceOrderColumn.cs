/*
 * Numbers rows with a counter kept on the instance, so the output depends on the order of calls.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Util;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    using Quaneno.Bin.Core;


    class SentenceOrderColumn : TableColumn
    {
        private int _index = 1;
        protected override IResult GetOption(IGetOptionable target)
        {
            var result = new GeneralResult(string.Format("{0}", _index), _index);
            var isGlobalStepOption = target.GetOption(Core.OptionItem.enable_global_step);
            // Each row shows the counter before it changes. A row with enable_global_step true
            // resets the counter, so flags false, true, false give 1, 2, 1.
            if (((ITypeResult<bool>)(isGlobalStepOption)).Value == true)
            {
                _index = 1;
                return result;
            }
            _index++;
            return result;
        }

    }
}
