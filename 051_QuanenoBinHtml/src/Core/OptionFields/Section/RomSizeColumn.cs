/*
 * Column that shows a ROM size option as uppercase hex with an H suffix, through a private wrapper
 * result.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class RomSizeColumn : TableColumn
    {
        /// <summary>
        /// Formats on each GetText call rather than at creation; value and raw text come straight
        /// from the wrapped result.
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
        
        private readonly OptionItem _option;

        public RomSizeColumn(OptionItem option) : base(option,false)
        {
            _option = option;
        }

        /// <summary>
        /// Wraps whatever the target returns, so unlike the base column no "-" fallback is applied
        /// here.
        /// </summary>
        protected override IResult GetOption(IGetOptionable target)
        {            
            return new Result(target.GetOption(_option));
        }
    }
}
