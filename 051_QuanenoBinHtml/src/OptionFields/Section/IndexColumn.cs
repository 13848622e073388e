/*
 * Numbers rows by the field's Order, with an optional prefix and fixed-width hex or decimal
 * digits.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    class IndexColumn : TableColumn
    {
        private readonly string _prefix;
        private readonly string _formatStr;


        public IndexColumn(string prefix, DigiType digiType,int numLen = 3)
        {
            _prefix = prefix;
            // Builds a format such as "{0}{1:X3}" for Hex with numLen 3, so prefix "S" with Order
            // 10 gives "S00A"; the decimal form gives "S010".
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

        public IndexColumn(DigiType digiType, int numLen = 3) : this(string.Empty, digiType, numLen)
        {
        }


        protected override IResult GetOption(IGetOptionable target)
        {
            return new GeneralResult(string.Format(_formatStr, _prefix, base.Order), base.Order);
        }
    }
}
