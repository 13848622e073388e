/*
 * Shows the option chosen at construction as an uppercase hexadecimal literal, e.g. 255 becomes
 * "0xFF". The new result holds the same integer value, and a missing option gives null.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny45
{
    using Quaneno.Bin.Core;

    internal class HexField : AbstractOptionField
    {
        private readonly OptionItem _option;

        public HexField(OptionItem option)
        {
            this._option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult result = target.GetOption(this._option);
            if (result == null)
                return null;
            int value = result.GetValue();
            return new GeneralResult(string.Format("0x{0:X}", value), value);
        }
    }
}
