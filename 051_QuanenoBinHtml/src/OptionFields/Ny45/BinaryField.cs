/*
 * Shows a configurable option's value as a zero-padded binary literal, optionally after the
 * option's own text.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny45
{
    internal class BinaryField : AbstractOptionField
    {
        private readonly OptionItem _option;
        private readonly int _len;
        private readonly bool _showText;

        public BinaryField(OptionItem option, int len, bool showText = false)
        {
            _option = option;
            _len = len;
            _showText = showText;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var opt = target.GetOption(_option);
            if (opt == null) return null;
            // Example: value 5 with _len 4 gives "B'0101'"; PadLeft never truncates, so a value
            // wider than _len keeps all its digits.
            var binary = "B'" + System.Convert.ToString(opt.GetValue(), 2).PadLeft(_len, '0') + "'";
            string text;
            // With _showText the text reads "<option text> (B'0101')".
            if (_showText) 
                text = string.Format("{0} ({1})", opt.GetText(), binary);
            else
                text = binary;
            return new ChangeTextResult(text, opt);
        }
    }
}
