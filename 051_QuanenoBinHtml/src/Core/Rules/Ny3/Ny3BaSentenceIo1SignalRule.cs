/*
 * Blanks out fields whose id contains "io1": they get an empty name and no result, while all other
 * fields pass through.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.Exceptions;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3BaSentenceIo1SignalRule : AbstractRule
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

            public override string GetName()
            {
                // The match is ordinal and therefore case-sensitive, so "IO1" is not caught.
                // GetName and GetOption use the same test so name and value stay consistent.
                if (GetId().IndexOf("io1", System.StringComparison.Ordinal) != -1)
                {
                    return string.Empty;
                }

                return base.GetName();
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                if (GetId().IndexOf("io1", System.StringComparison.Ordinal) != -1)
                {
                    return null;
                }

                return base.GetOption(target, binfile);
            }
        }
    }
}
