/*
 * Shows an option's value in uppercase hex with an "H" suffix; for example, 255 gives "FFH".
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    class HexTableColumn : TableColumn
    {
        private readonly OptionItem _option;
        public HexTableColumn(OptionItem option)
        {
            _option = option;
        }


        /// <summary>
        /// Overrides the two-argument entry point directly, so a missing option gives null instead
        /// of the base "-" placeholder.
        /// </summary>
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var option = target.GetOption(_option);
            if (option == null)
            {
                return null;
            }

            int intValue = option.GetValue();
            return new ChangeTextResult(string.Format("{0:X}H", intValue), option);
        }
    }
}
