/*
 * Shows an option's value as uppercase hex with an "H" suffix, by wrapping the target's result in
 * the nested Result.
 */
using Quaneno.Bin.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    class NumberHexColumn : TableColumn
    {
        private readonly OptionItem _option;
        public NumberHexColumn(OptionItem option) : base(option)
        {
            _option = option;
        }
        protected override IResult GetOption(IGetOptionable target)
        {

            return new Result(target.GetOption(_option));
        }

        /// <summary>
        /// The text is computed on each call, so a value of 4096 gives "1000H". Value and raw text
        /// pass through, so the wrapped result must be non-null when read.
        /// </summary>
        private class Result : IResult
        {
            private readonly IResult _romsize;

            public Result(IResult romsize)
            {
                _romsize = romsize;
            }

            public string GetText()
            {
                return string.Format("{0:X}H", _romsize.GetValue());
            }

            public int GetValue()
            {
                return _romsize.GetValue();
            }

            public string GetRawText()
            {
                return _romsize.GetRawText();
            }
        }

    }
}
