/*
 * Shows a bin-file-level sentence option as the text "Enable" or "Disable". The option item is
 * chosen by the constructor and is read from the bin file, not from the target.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.OptionFields.Ny3
{
    internal class Ny3S64Field : AbstractOptionField
    {
        private readonly OptionItem _option;

        public Ny3S64Field(OptionItem option)
        {
            _option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = binfile.GetOption(_option);
            if (result == null)
                return null;

            string str;
            // A direct cast to ITypeResult<OKYSentenceType>. Any value other than Enable is shown
            // as "Disable".
            if (((ITypeResult<OKYSentenceType>)result).Value == OKYSentenceType.Enable)
            {
                str = "Enable";
            }
            else
            {
                str = "Disable";
            }

            return new ChangeTextResult(str, result);
        }
    }
}
