/*
 * Renders the sentence-type option chosen at construction as "Enable" or "Disable", reading it
 * from the bin file rather than the target.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class Ny3S64Field : AbstractOptionField
    {
        private readonly OptionItem _option;
        public Ny3S64Field(OptionItem option)
        {
            this._option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult optResult = binfile.GetOption(this._option);
            if (optResult == null)
                return null;

            string text;
            // Any value other than Enable shows "Disable", not just one specific disabled value; a
            // missing option yields null.
            if (((ITypeResult<OKYSentenceType>)optResult).Value == OKYSentenceType.Enable)
                text = "Enable";
            else
                text = "Disable";
            return new ChangeTextResult(text, optResult);
        }
    }
}
