/*
 * Wraps a field so that ", TrimRange: +/- 2%" is appended to its result text, e.g. "5" becomes "5,
 * TrimRange: +/- 2%". The original result is passed into the ChangeTextResult.
 */
namespace Quaneno.Bin.Html.Rules.Ny2
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.OptionFields;

    class Ny2CodeNoRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new QToneCodeNo(orig);
        }

        class QToneCodeNo : OptionFieldAdapter
        {
            public QToneCodeNo(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var ret = base.GetOption(target, binfile);
                return new ChangeTextResult($"{ret.GetText()}, TrimRange: +/- 2%", ret);
            }
        }
    }
}
