/*
 * Shows an integer rate in KHz using integer division, so 16000 gives "16 KHz" and 22050 gives "22
 * KHz"; a missing or non-int option gives null.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Spi
{
    class SpiPlaySpeedField : AbstractOptionField
    {
        private readonly OptionItem _optionItem;

        public SpiPlaySpeedField(OptionItem optionItem)
        {
            _optionItem = optionItem;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var option = target.GetOption(this._optionItem) as ITypeResult<int>;
            if (option == null) { return null; }
            var typeValue = option.Value;
            return new ChangeTextResult(string.Format("{0} KHz", typeValue / 1000), option);
        }


    }
}
