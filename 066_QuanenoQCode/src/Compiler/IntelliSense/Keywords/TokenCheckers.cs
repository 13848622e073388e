/*
 * Small token classifiers used by the section keyword checkers. Each TryCheck returns true with a
 * KeywordType when the text matches its pattern, and false with ID otherwise. They cover channel
 * names, declaration labels, IR receive names, numeric literals and register names, and the
 * declaration checker reads Body when choosing its result.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    class ChannelTokenChecker : ITokenTypeChecker
    {
        private List<Channel> channels = new List<Channel>();

        public ChannelTokenChecker(IEnumerable<Channel> supportedChannels)
        {
            channels.AddRange(supportedChannels);
        }

        public IMaskRom Body { get; set; }

        public bool TryCheck(string text, out KeywordType type)
        {
            // Compares each channel's QcText with the whole text, ignoring case.
            var matched = channels.Any(o => string.Compare(o.QcText(), text, true) == 0);
            if (matched)
            {
                type = KeywordType.CHANNEL;
                return matched;
            }
            type = KeywordType.ID;
            return false;
        }
    }

    partial class CommandTokenChecker : ITokenTypeChecker
    {

        public IMaskRom Body { get; set; }
    }

    class DeclarationNameTokenChecker : ITokenTypeChecker
    {
        public IMaskRom Body { get; set; }

        public bool TryCheck(string text, out KeywordType type)
        {
            // Matches an identifier followed by a colon, such as "loop:"; the name without the
            // colon is then parsed as a path type.
            var match = regex.Match(text);
            if (!match.Success)
            {
                type = KeywordType.ID;
                return false;
            }
            var v = PathTypeUtil.ParsePathType(match.Groups["NAME"].Value);
            // SPECIAL_NAME needs a known path type that the current body supports. A null Body or
            // an unsupported type still counts as a match, but as NAME.
            if (v != PathType.UNKNOWN && Body != null && PathTypeUtil.Supports(v, Body.Id))
            {
                type = KeywordType.SPECIAL_NAME;
            }
            else
            {
                type = KeywordType.NAME;
            }
            return true;
        }

        private static Regex regex = new Regex("^(?<NAME>[_a-z][_a-z0-9]*):$", RegexOptions.IgnoreCase);
    }

    class IrReceiveNameTokenChecker : ITokenTypeChecker
    {
        public IMaskRom Body { get; set; }

        public bool TryCheck(string text, out KeywordType type)
        {
            if (irNameRegex.IsMatch(text))
            {
                type = KeywordType.SPECIAL_NAME;
                return true;
            }
            type = KeywordType.ID;
            return false;
        }

        private static Regex irNameRegex = new Regex("^code\\[[ \\t]*([0-9]+)|(0x[0-9a-f]+)[ \\t]*\\]$", RegexOptions.IgnoreCase);
    }

    class NumberTokenChecker : ITokenTypeChecker
    {
        /// <summary>
        /// Matches plain digit strings such as 42 or 0755.
        /// </summary>
        private static Regex octecRegex = new Regex("^[0-9]+$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Binary literals use a b' prefix, such as b'1010, and hex literals use 0x, such as 0x1F;
        /// all three patterns ignore case.
        /// </summary>
        private static Regex binRegex = new Regex("^b'[01]+$", RegexOptions.IgnoreCase);
        private static Regex hexRegex = new Regex("^0x[0-9a-f]+$", RegexOptions.IgnoreCase);
        public IMaskRom Body { get; set; }

        public bool TryCheck(string text, out KeywordType type)
        {
          
            // Any of the three forms gives NUMBER; text with a sign, underscore or decimal point
            // matches none of them.
            if (octecRegex.IsMatch(text) || hexRegex.IsMatch(text) || binRegex.IsMatch(text))
            {
                type = KeywordType.NUMBER;
                return true;
            }
            type = KeywordType.ID;
            return false;
        }

    }
    class PredefinedRegisterTokenChecker : ITokenTypeChecker
    {
        private static Regex regRegex = new Regex("^(r[0-9]+)|(x[0-9]+[lh]?)$", RegexOptions.IgnoreCase);
        public IMaskRom Body { get; set; }

        public bool TryCheck(string text, out KeywordType type)
        {
            if (regRegex.IsMatch(text))
            {
                type = KeywordType.REGISTER;
                return true;
            }

            type = KeywordType.ID;
            return false;
        }

    }
}
