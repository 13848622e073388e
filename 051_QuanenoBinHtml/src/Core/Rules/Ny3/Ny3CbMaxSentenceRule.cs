/*
 * Ignores the wrapped field and renders the bin file's VarSentence value as a " / N" suffix.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3CbMaxSentenceRule : AbstractRule
    {        
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other) : base(other)
            {

            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = binfile.GetOption(OptionItem.VarSentence);
                // A missing option and a zero value both yield empty text with value 0.
                if (result == null)
                {
                    return new GeneralResult(string.Empty, 0);
                }

                int orig = result.GetValue();
                if (orig == 0)
                {
                    return new GeneralResult(string.Empty, 0);
                }

                // Example: 12 gives " / 12" with value 12.
                return new GeneralResult(string.Format(" / {0}", orig), orig);
            }
        }
    }
}
