/*
 * Shows a voice section number as a letter prefix followed by at least three hexadecimal digits.
 * The prefix is V when the target's VoiceMainType value is 0 and M otherwise; for example section
 * 26 with a nonzero type becomes M01A. A null original result stays null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny1
{
    internal class Ny1SectionIdRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other)
                : base(other)
            { }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                IResult result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }

                int section = result.GetValue();

                char pre = 'V';
                if(target.GetOption(OptionItem.VoiceMainType).GetValue()==0)
                {
                    pre = 'V';
                }
                else
                {
                    pre = 'M';
                }
                return new ChangeTextResult(string.Format("{0}{1:X3}", pre, section), result);
            }
        }
    }
}
