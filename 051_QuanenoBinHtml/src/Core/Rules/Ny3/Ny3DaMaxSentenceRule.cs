/*
 * Renders half of the bin file's VarSentence value as a " / N" suffix, ignoring the wrapped field.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3DaMaxSentenceRule : AbstractRule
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
                if (result == null)
                {
                    return new GeneralResult(string.Empty, 0);
                }

                int orig = result.GetValue();
                if (orig == 0)
                {
                    return new GeneralResult(string.Empty, 0);
                }

                // The zero check runs before halving, so 1 still produces " / 0" rather than empty
                // text, and 12 gives " / 6".
                orig = orig / 2;
                return new GeneralResult(string.Format(" / {0}", orig), orig);
            }
        }
    }
}
