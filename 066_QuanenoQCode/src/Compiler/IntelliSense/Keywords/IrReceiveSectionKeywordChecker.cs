/*
 * Classifies a keyword by asking a fixed chain of token checkers in turn and taking the first
 * match. When none matches, the keyword is an ID.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    internal class IrReceiveSectionKeywordChecker : ISectionKeywordChecker
    {
        private List<ITokenTypeChecker> checkers = new List<ITokenTypeChecker>();

        public IrReceiveSectionKeywordChecker()
        {
            // The order sets priority: numbers, then channels, then code[...] names, then
            // commands. The channel list is empty, so the channel check never matches.
            checkers.Add(new NumberTokenChecker());
            checkers.Add(new ChannelTokenChecker(new Channel[0]));
            checkers.Add(new IrReceiveNameTokenChecker());
            checkers.Add(new CommandTokenChecker());
        }

        /// <summary>
        /// Not passed on to the chained checkers, so their own Body stays unset.
        /// </summary>
        public IMaskRom Body { get; set; }

        public KeywordType GetKeywordType(string keyword)
        {
            foreach (var checker in checkers)
            {
                KeywordType type;
                if (checker.TryCheck(keyword, out type))
                {
                    return type;
                }
            }
            return KeywordType.ID;
        }
    }
}
