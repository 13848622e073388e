/*
 * Labels each section row with a type letter followed by its row Order, formatted as hex or
 * decimal with a fixed digit width. The format string is built once in the constructor and reused
 * for every row.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields.Section;

namespace Quaneno.Bin.Html.OptionFields.Ny1
{
    class Ny1SectionIndexColumn : TableColumn
    {
        private readonly string _formatStr;

        public Ny1SectionIndexColumn(DigiType digiType, int numLen = 3)
        {
            // Produces "{0}{1:X3}" or "{0}{1:D3}" for the default width of 3. Placeholder 0 is the
            // letter and placeholder 1 is the number.
            _formatStr = "{0}{1:";
            if (digiType == DigiType.Hex)
            {
                _formatStr += "X";
            }
            else
            {
                _formatStr += "D";
            }
            _formatStr += numLen.ToString();
            _formatStr += "}";
        }

        protected override IResult GetOption(IGetOptionable target)
        {
            char c;
            IResult typeId = target.GetOption(OptionItem.SectionTypeIndex);
            // Section type 0 is labelled 'V' and any other value 'M'.
            if (typeId.GetValue() == 0)
                c = 'V';
            else
                c = 'M';

            // Example: Order 10 with Hex gives "V00A", and with decimal it gives "V010". The
            // numeric value kept in the result is Order.
            return new GeneralResult(string.Format(_formatStr, c, Order), Order);
        }
    }
}
