/*
 * Formats an integer option as a zero-padded binary literal, optionally preceded by the option's
 * own text, and wraps the original result.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny45
{
    using System;

    using Quaneno.Bin.Core;

    internal class BinaryField : AbstractOptionField
    {
        private readonly OptionItem _option;
        private readonly int _len;
        private readonly bool _showText;

        public BinaryField(OptionItem option, int len, bool showText = false)
        {
            this._option = option;
            this._len = len;
            this._showText = showText;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult result = target.GetOption(this._option);
            if (result == null)
                return null;

            // PadLeft only widens: value 5 with length 4 gives "B'0101'", and a value needing more
            // digits is not cut. With showText set, the text becomes something like "On
            // (B'0101')".
            string bins = "B'" + Convert.ToString(result.GetValue(), 2).PadLeft(this._len, '0') + "'";
            string text;
            if (this._showText)
                text = string.Format("{0} ({1})", result.GetText(), bins);
            else
                text = bins;
            return new ChangeTextResult(text, result);
        }
    }
}
