/*
 * Hides a field whose id contains "io1": its name becomes empty and its option becomes null. Every
 * other field keeps the wrapped name and result.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using System;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    class Ny3BaSentenceIo1SignalRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        class Field : OptionFieldAdapter
        {
            public Field(IOptionField other) : base(other)
            {
            }

            public override string GetName()
            {
                // The match is ordinal and therefore case-sensitive, so "IO1" in an id does not
                // hide the field.
                if (GetId().IndexOf("io1", StringComparison.Ordinal) != -1)
                    return string.Empty;
                else
                    return base.GetName();
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                //if IO1 sentences of sentence1, return "null(N/A)"
                if (GetId().IndexOf("io1", StringComparison.Ordinal) != -1)
                    return null;
                return base.GetOption(target, binfile);
            }
        }
    }
}
