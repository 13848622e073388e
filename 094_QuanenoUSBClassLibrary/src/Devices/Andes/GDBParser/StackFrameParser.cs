/*
 * Pulls the level-0 frame address out of a single console line and stores it as FrameAddress,
 * succeeding only when the hex text converts.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Stack frame parser
    /// </summary>
    internal class StackFrameParser : ParserBase
    {
        /// <summary>
        /// Get address of the stack frame
        /// </summary>
        public int FrameAddress { get; private set; }

        protected override bool ParseKey(string value)
        {
            var index = value.LastIndexOf("\\");
            // When a backslash appears after position 0, the text starting at index 2 is searched;
            // otherwise the whole line is.
            var _value = index > 0 ? value.Substring(2, index - 1) : value;
            var regex = new Regex(@"Stack level 0, frame at ([0-9,a-f,x]+):");
            var match = regex.Match(_value);

            if (match.Success)
            {
                try
                {
                    // Base 16 accepts an optional 0x prefix. An eight-digit value with the top bit
                    // set comes back negative, so 0x80000000 gives int.MinValue. A comma captured
                    // by the character class throws, and the line counts as unmatched.
                    FrameAddress = Convert.ToInt32(match.Groups[1].Value, 16);
                    Success = true;
                    return true;
                }
                catch(Exception) {
                    return false;
                }
            }
            return false;
        }
    }
}
