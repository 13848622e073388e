/*
 * Shows half of the base result's value, as plain digits, in place of its text.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3BaMaxStepRule : AbstractRule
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
                IResult result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }

                var orig = result.GetValue();
                // Integer division rounds toward zero, so 7 becomes 3. The new GeneralResult
                // carries the halved value, not the original one.
                orig = orig/2;
                return new GeneralResult(string.Format("{0}", orig), orig);
            }
        }
    }
}
