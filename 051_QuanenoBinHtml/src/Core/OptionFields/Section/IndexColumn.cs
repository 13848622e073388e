/*
 * Column that shows the row's Order number in decimal or hex, with an optional prefix, padded to a
 * fixed width.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class IndexColumn : TableColumn
    {
        private readonly string _prefix;
        private readonly string _formatStr;

        public IndexColumn(string prefix, DigiType digiType,int numLen = 3)
        {
            _prefix = prefix;

            // The format string is built once: prefix "S", Hex and width 3 give "{0}{1:X3}", so
            // Order 10 prints "S00A".
            _formatStr = "{0}{1:";
            if (digiType == DigiType.Hex)
            {
                _formatStr += "X";
            }
            else
            {
                _formatStr += "D";
            }
            _formatStr += numLen;
            _formatStr +="}";
        }

        public IndexColumn(DigiType digiType,int numLen = 3) : this(string.Empty, digiType , numLen)
        {
            
        }

        protected override IResult GetOption(IGetOptionable target)
        {
            // The value is Order itself, so the column depends on SetOrder being called for each
            // row.
            return new GeneralResult(string.Format(_formatStr,_prefix, Order),  Order);
        }
    }
}
