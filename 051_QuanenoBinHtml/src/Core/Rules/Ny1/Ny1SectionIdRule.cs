/*
 * Rewrites a section id field as a letter followed by its value in at least three upper-case hex
 * digits; for example, 26 becomes V01A.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Rules.Nxp;

namespace Quaneno.Bin.Html.Core.Rules.Ny1
{
    internal class Ny1SectionIdRule : AbstractRule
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
                // A missing base result stays null, so callers see no value.
                if (result == null)
                {
                    return null;
                }

                int value = result.GetValue();

                char ch = 'V';

                IResult resultSectionIdType = target.GetOption(OptionItem.SectionIdType);

                // The target must supply a SectionIdType option. Its value picks V for
                // SectionIdType.Value and M for anything else.
                if (resultSectionIdType.GetValue() == (int)SectionIdType.Value)
                {
                    ch = 'V';
                }
                else
                {
                    ch = 'M';
                }

                // Values above 0xFFF print more than three digits, because X3 only sets a minimum
                // width.
                return new OptionFields.ChangeTextResult(string.Format("{0}{1:X3}", ch, value), result);
            }
        }
    }
}
