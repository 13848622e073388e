/*
 * Appends a fixed trim-range note to the base result's text, keeping the base result underneath.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny2
{
    internal class Ny2CodeNoRule : AbstractRule
    {      
        protected override IOptionField Execute(IOptionField orig)
        {
            return new QToneCodeNo(orig);
        }

        private class QToneCodeNo : OptionFieldAdapter
        {
            public QToneCodeNo(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                // The base result is dereferenced directly, so this field requires the base to
                // return a non-null result.
                return new ChangeTextResult(result.GetText() + ", TrimRange: +/- 2%", result);
            }
        }
    }
}
