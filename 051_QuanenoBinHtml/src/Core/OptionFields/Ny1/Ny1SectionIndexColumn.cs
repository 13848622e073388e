/*
 * Formats a section index column as the letter V or M followed by the column Order in fixed-width
 * hex or decimal.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny1
{
    internal class Ny1SectionIndexColumn : TableColumn
    {
        private readonly string _formatStr;

        public Ny1SectionIndexColumn(Html.Core.OptionFields.Section.DigiType digiType, int numLen = 3)
        {
            // Hex with the default length 3 builds "{0}{1:X3}", so Order 10 prints as "V00A";
            // decimal gives "V010".
            _formatStr = "{0}{1:";
            if (digiType == Quaneno.Bin.Html.Core.OptionFields.Section.DigiType.Hex)
                _formatStr += "X";
            else
                _formatStr += "D";
            _formatStr += numLen;
            _formatStr += "}";
        }
        protected override IResult GetOption(IGetOptionable target)
        {
            char ch = '\0';
            // A Ny1SectionTable value of 0 selects 'V'; any other value selects 'M'.
            if (target.GetOption(Quaneno.Bin.Core.OptionItem.Ny1SectionTable).GetValue() == 0)
                ch = 'V';
            else
                ch = 'M';
            return new GeneralResult(string.Format(_formatStr, ch, Order), Order);
        }
    }
}
