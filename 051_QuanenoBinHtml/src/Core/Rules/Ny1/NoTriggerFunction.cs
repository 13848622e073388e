/*
 * Wraps an option field so its displayed text drops everything up to and including the first
 * hyphen, while the base result is kept underneath.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.Exceptions;

namespace Quaneno.Bin.Html.Core.Rules.Ny1
{
    internal class NoTriggerFunction : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other)
                : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }

                var text = result.GetText();
                // Only the first hyphen counts: "AB-12-C" becomes "12-C". Text without a hyphen
                // passes through unchanged but is still rewrapped. A null base result stays null.
                var index = text.IndexOf('-');
                if (index != -1)
                {
                    text = text.Substring(index + 1);
                }
                return new OptionFields.ChangeTextResult(text, result);
            }
        }
    }
}
