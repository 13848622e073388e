/*
 * Field showing an integer speed option in KHz using integer division, so 16500 shows as "16 KHz".
 * A missing or non-integer option yields null, and the value and raw text stay those of the
 * original.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Spi
{
    internal class SpiPlaySpeedField : AbstractOptionField
    {
        private readonly Bin.Core.OptionItem _optionItem;

        public SpiPlaySpeedField(Bin.Core.OptionItem optionItem)
        {
            _optionItem = optionItem;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = target.GetOption(_optionItem) as ITypeResult<int>;
            if (result == null)
            {
                return null;
            }
            int value = result.Value ;
            return new ChangeTextResult(string.Format("{0} KHz",(value/1000)),result);
        }
    }
}
