/*
 * Reformats a numeric section id as "S" followed by at least two digits, so "7" becomes "S07" and
 * "123" becomes "S123".
 */
namespace Quaneno.Bin.Html.Rules.Ny2
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Html.OptionFields;
    using System.Globalization;

    class Ny2SectionIdRule : AbstractRule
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

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var ret = base.GetOption(target, binfile);
                if (ret is null) return null;

                int id = 0;
                // Parsing uses en-US rules, so the outcome does not depend on the machine's
                // culture. Text that is not an integer returns the original result untouched.
                if (!int.TryParse(ret.GetText(), NumberStyles.Integer, new CultureInfo("en-US"), out id))
                    return ret;
                return new ChangeTextResult(string.Format("S{0:00}", id), ret);
            }
        }
    }
}
