/*
 * Wraps a field so its result is shown after the row's interrupt pin internal resistor type, as
 * "resistor / original". If the wrapped result is missing the field yields null, and if the
 * resistor option is missing the original passes through.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;

// ReSharper disable once CheckNamespace
namespace Quaneno.Bin.Html.Rules
{
    internal class TelteNixInterruptResistorInternalRule : AbstractRule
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

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var opt = base.GetOption(target, binfile);
                if (opt == null)
                {
                    return null;
                }

                var other = target.GetOption(OptionItem.BasicOption_InterruptPinInternalResisterType);
                if (other == null)
                {
                    return opt;
                }

                var text = string.Format("{0} / {1}", other.GetText(), opt.GetText());

                return new MyResult(other, opt, text);
            }
        }

        /// <summary>
        /// Holds both results. Its text is fixed at construction and its value comes from the
        /// resistor result.
        /// </summary>
        private class MyResult : CombineResult
        {
            private readonly string text;
            private readonly IResult r1;

            public MyResult(IResult r1, IResult r2, string text)
                : base(new[] { r1, r2 })
            {
                this.r1 = r1;
                this.text = text;
            }

            public override string GetText()
            {
                return text;
            }

            public override int GetValue()
            {
                // r1 is the resistor result, so the combined value is the resistor type's value.
                return r1.GetValue();
            }
        }

    }
}
