/*
 * Reserved token for channel names: the digits after "ch", matched case-insensitively anywhere in
 * the text, become Value, and Value cast to Channel becomes ChannelValue.
 */
using System;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax
{
    sealed class ChannelToken : Token, INumberToken
    {
        static Regex regex = new Regex(@"ch(\d+)", RegexOptions.IgnoreCase);
        internal ChannelToken(string text, Location loc)
            : base(text, loc)
        {
            var m = regex.Match(text);
            if (m.Success)
            {
                int i;
                if (Int32.TryParse(m.Groups[1].Value, out i))
                {
                    this.Value = i;
                }
                // Example: "CH3" yields 3; digits too large for int leave Value at 0, and that 0
                // is what gets cast.
                ChannelValue = (Channel)this.Value;
            }
            this.IsReserved = true;
        }

        public int Value { get; private set; }

        public Channel ChannelValue { get; private set; }
    }
}
