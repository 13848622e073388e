/*
 * Reformats numeric section ids as "S" followed by at least two digits, leaving other text alone.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny2
{
    internal class Ny2SectionIdRule : AbstractRule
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
                var result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }

                int sectionId;
                // Text that does not parse as an integer is returned as the original result
                // object, not rewrapped.
                if (!int.TryParse(result.GetText(), out sectionId))
                {
                    return result;
                }

                // Example: "7" becomes "S07", while "123" keeps all its digits as "S123".
                return new ChangeTextResult(string.Format("S{0:00}", sectionId), result);
            }
        }
    }
}
